/*
 * Turns a project's entered data into a saved XML bid file by loading the file at a destination
 * path, writing values into it and saving it back in place. GenerateFile stamps the root with the
 * entry assembly's company, an SPGL algorithm id and hardware strings, writes scalar project
 * fields, rebuilds table rows under configured parent nodes and adds flag and content nodes. It
 * then builds a second document from a template's document.xml, embeds its XML and copies the
 * saved file to an .XMLM backup. GenerateFileBid repeats the scalar and table steps without the
 * lock, then rebuilds a bid-information record and bidder nodes. Failures in either method are
 * logged, reported through errorMsg and turned into a false return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.Pelterix
{
    /// <summary>
    /// Implements the generation service for this area; its only field is the static lock, so
    /// instances carry no state of their own.
    /// </summary>
    public class DataGenerateService_Pelterix : IDataGenerateService
    {
        /// <summary>
        /// Static, so it serializes GenerateFile across every instance and guards the
        /// load-edit-save of destPath and the BackUp files under the application directory.
        /// GenerateFileBid does not take it.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Returns true once destPath has been rewritten and saved, and false when the loaded
        /// document has no root element or when anything throws. validTableList must be non-null
        /// when a configured table has rows, since its lookup result is dereferenced directly.
        /// Order matters: the document is saved before GenerateXmlmFile runs, because that method
        /// copies the saved file.
        /// </summary>
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            bool returnvalue = false;
            errorMsg = string.Empty;
            try
            {
                // Everything from loading to the .XMLM copy runs under the lock, so two
                // GenerateFile calls can't interleave their writes to the same file or backup.
                lock (_lock)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(destPath);
                    XmlElement xmlRootNode = doc.DocumentElement;
                    if (xmlRootNode == null)
                    {
                        return returnvalue;
                    }
                    // A missing attribute yields an empty id, and the root's spglId is then left
                    // as the loaded file has it.
                    string developerId = xElementConfig.Attribute(ConfigNodeName.DeveloperID) == null ? "" : xElementConfig.Attribute(ConfigNodeName.DeveloperID).Value;

                    string softVersion = xElementConfig.Attribute(ConfigNodeName.SOFTVERSION) == null ? "" : xElementConfig.Attribute(ConfigNodeName.SOFTVERSION).Value;

                    string version = Assembly.GetEntryAssembly().GetName().Version.ToString();

                    // Falls back to an empty company when there is no entry assembly or it carries
                    // no AssemblyCompanyAttribute; the empty value is still written to spglNb
                    // below.
                    string company = "";
                    Assembly asm = Assembly.GetEntryAssembly();
                    if (asm != null)
                    {
                        object[] objs = asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (objs != null && objs.Length > 0)
                        {
                            company = ((AssemblyCompanyAttribute)objs[0]).Company;
                        }
                    }

                    if (!string.IsNullOrEmpty(developerId))
                        xmlRootNode.SetAttribute("spglId", developerId);

                    // The first SPGL attachment with a non-blank file name supplies the algorithm
                    // id. Its path is a plain concatenation, so AttachmentDir must end with a
                    // separator. With no such attachment or a missing file, spglAlgId keeps
                    // whatever the loaded file holds, and that value is what GenerateXmlmFile
                    // later copies.
                    AttachmentFileInfo attachmentSPGLFileInfo = currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(x => x.FileType == AttachmentType.SPGL && !string.IsNullOrWhiteSpace(x.FileName));
                    if (attachmentSPGLFileInfo != null)
                    {
                        string spglConfigFilePath = currentProjectInfo.AttachmentDir + attachmentSPGLFileInfo.RelativePath;
                        if (File.Exists(spglConfigFilePath))
                        {
                            var spglElement = XElement.Load(spglConfigFilePath);
                            // The lower-case attribute is tried first; when it is absent or empty
                            // the upper-case one is read, and the result is written even if it is
                            // still empty.
                            string strSpglAlgID = XmlHelper.GetXmlAttributeValue(spglElement, "spglAlgID"); //旧方法
                            if (string.IsNullOrEmpty(strSpglAlgID))
                            {
                                strSpglAlgID = XmlHelper.GetXmlAttributeValue(spglElement, "SPGLALGID"); //新方法
                            }
                            xmlRootNode.SetAttribute("spglAlgId", strSpglAlgID);
                        }
                    }

                    xmlRootNode.SetAttribute("spglNb", company);
                    xmlRootNode.SetAttribute("cpuInfoNb", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xmlRootNode.SetAttribute("networkCardNb", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xmlRootNode.SetAttribute("diskInfoNb", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    xmlRootNode.SetAttribute("generateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    var projectNumInfos = currentProjectInfo.ProjectInfoList; //生成文件的时候 

                    // Writes each scalar project field to the node named by its validation entry's
                    // XmlNodePath. Fields whose entry has IsEvaluate equal to "True" are skipped
                    // here, because GenerateRecontent writes exactly those into the embedded
                    // recontent document instead.
                    foreach (var baseInfo in projectNumInfos)//报价次数
                    {
                        ValidateInfo valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                        if (valid == null || valid.IsEvaluate == bool.TrueString)//没有值或没有赋税 就值为不考察 所以不执行
                            continue;
                        string xmlNodePath = valid.XmlNodePath;
                        if (string.IsNullOrEmpty(xmlNodePath))//执行下一个校验属性
                            continue;
                        XmlNode node = XmlHelper.MakeXPath(doc, null, xmlNodePath);
                        if (node == null)//执行下一个校验属性
                            continue;
                        // The field is written when it has no LinkID, or is not hidden, or is a
                        // TEXT field whose XmlSaveType isn't "long"; it is skipped only when all
                        // three fail. Example: a hidden field with LinkID set and type TEXT saved
                        // as "long" is left untouched in the document.
                        if (!(string.IsNullOrEmpty(valid.LinkID) || !baseInfo.IsHide || (valid.Type == ValidationType.TEXT_DATATYPE && valid.XmlSaveType != "long")))//联动隐藏 跳过
                            continue;

                        // An empty or null value goes straight to the node and never reaches
                        // Convert.ToDateTime below, where an empty string would throw.
                        if (string.IsNullOrEmpty(baseInfo.Value))
                        {
                            XmlHelper.WriteNodeValue(node, baseInfo.Value);
                            continue;
                        }

                        // Types that merely contain the date type name take the second branch and
                        // get a time with seconds; only an exact match is cut to the date. Text
                        // that Convert.ToDateTime can't parse throws, which aborts the whole
                        // generation through the catch.
                        if (valid.Type.Contains(ValidationType.DATETIME_DATATYPE))
                        {
                            if (valid.Type == ValidationType.DATETIME_DATATYPE)
                            {
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(node, baseInfo.Value);
                        }
                    }

                    // These counters live across all tables, not per table: pl is the row order,
                    // columnIndex with recordIdPre and plIdPre numbers OR groups, and hasModified
                    // records parent paths already emptied.
                    int columnIndex = 0;
                    string recordIdPre = "";
                    string plIdPre = "";
                    int pl = 1;
                    List<string> hasModified = new List<string>();
                    string oldTableCode = "";
                    foreach (var tableInfo in currentProjectInfo.ProjectTableList)//报价表集合
                    {
                        //属性配置文件的 报价表集合
                        XElement tableElement = xElementConfig.Elements("Table").Elements("Table").FirstOrDefault(t =>
                            t.Attribute("id") != null && t.Attribute("id").Value == tableInfo.Id);
                        if (tableElement == null || tableElement.Attribute("msxmlNodePath") == null ||
                            string.IsNullOrEmpty(tableElement.Attribute("msxmlNodePath").Value))
                            continue;
                        var xmlRowParentPath = tableElement.Attribute("msxmlNodePath").Value;
                        XmlNode rowParentNode = doc.SelectSingleNode(xmlRowParentPath);
                        // A parent that is not in the document is created under the root element.
                        if (rowParentNode == null)
                            rowParentNode = doc.DocumentElement.AppendChild(doc.CreateElement(tableInfo.Name));
                        // A parent is emptied on its first table only, so several tables
                        // configured with the same msxmlNodePath append their rows together
                        // instead of the later table wiping the earlier one's rows.
                        if (!hasModified.Contains(xmlRowParentPath))
                        {
                            rowParentNode.InnerXml = "";
                            hasModified.Add(xmlRowParentPath);
                        }

                        // Row numbering restarts for each table, except when an OR table follows
                        // one with the same Code, which continues it. Example: two consecutive OR
                        // tables with Code "A" and 2 then 3 rows get orders 1, 2 and then 3, 4, 5.
                        if (!tableInfo.IsOr || oldTableCode != tableInfo.Code)
                        {
                            pl = 1;
                        }
                        oldTableCode = tableInfo.Code;

                        if (tableInfo.TabRows != null)
                            foreach (var specializedInfo in tableInfo.TabRows)
                            {
                                // The lookup is by table id and returns the same entry for every
                                // row of the table; no match leaves null, the next line throws and
                                // the generation fails.
                                TableValidate tableValidate = validTableList.FirstOrDefault(t => t.Id == tableInfo.Id);

                                XmlNode specializedNode = doc.CreateElement(tableValidate.XmlRowName);

                                XmlHelper.WriteAttribute(doc, pl.ToString(), specializedNode, "order");

                                // plId is derived from the same counter as order, so both move
                                // together as pl advances after each row.
                                string plId = CheckAndGenerateUtil.GetJGCode(pl);
                                XmlHelper.WriteAttribute(doc, plId, specializedNode, "plId");

                                if (specializedInfo.TabRows != null)
                                {
                                    // currentIndex counts only the columns actually written, since
                                    // skipped columns continue before the increment; the column
                                    // names and the trailing keyid order are taken from it.
                                    int currentIndex = 1;
                                    foreach (var columnInfo in specializedInfo.TabRows)
                                    {
                                        ValidateInfo valid = validInfoList.FirstOrDefault(v => v.Id == columnInfo.Key);
                                        if (valid == null || valid.IsHide) //service 已验证--界面已隐藏
                                            continue;

                                        string xmlNodePath = valid.XmlNodePath;
                                        if (string.IsNullOrEmpty(xmlNodePath))
                                            continue;

                                        // Inside rows, XmlNodePath is used as an element name
                                        // rather than a path, unlike the scalar section above.
                                        XmlNode node = doc.CreateElement(xmlNodePath);
                                        //tip: 将xsGz为true的属性，设置为True
                                        if (valid.TypeInword == "xsGz")
                                        {
                                            // Any casing of "true" becomes "True"; null, empty or
                                            // any other text becomes "False".
                                            bool isValue = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "true";
                                            XmlHelper.WriteNodeValue(node, isValue ? "True" : "False");
                                        }
                                        //如果是or组的识别码的，那么就用2，3，4，5，6 ，7这样的序号
                                        else if (tableInfo.IsOr && valid.Identity == bool.TrueString)
                                        {
                                            // The identity column of an OR table gets the row
                                            // order, so the continued numbering across same-code
                                            // OR tables shows up here too.
                                            XmlHelper.WriteNodeValue(node, pl.ToString());
                                        }
                                        else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                        {
                                            DateTime tempDate;
                                            // A date column gets a date only, a long date column
                                            // gets minutes, and a long text column that parses as
                                            // a date gets seconds. Anything that doesn't parse
                                            // falls through to the raw text, so unlike the scalar
                                            // section a bad date does not fail parsing here.
                                            if (valid.Type == ValidationType.DATETIME_DATATYPE && DateTime.TryParse(columnInfo.Value.Value, out tempDate))
                                            {
                                                XmlHelper.WriteNodeValue(node, tempDate.ToString("yyyy-MM-dd"));
                                            }
                                            else if (valid.Type == ValidationType.DATETIME_DATATYPE_LONG && DateTime.TryParse(columnInfo.Value.Value, out tempDate))
                                            {
                                                XmlHelper.WriteNodeValue(node, tempDate.ToString("yyyy-MM-dd HH:mm"));
                                            }
                                            else if (valid.Type == ValidationType.TEXT_DATATYPE_LONG && DateTime.TryParse(columnInfo.Value.Value, out tempDate))
                                            {
                                                XmlHelper.WriteNodeValue(node, tempDate.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(node, columnInfo.Value.Value);
                                            }
                                        }

                                        // A column with no value still reaches this point and is
                                        // appended as an empty element carrying its order and name
                                        // attributes.
                                        XmlHelper.WriteAttribute(doc, currentIndex.ToString(), node, "order");
                                        string columnCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, currentIndex);
                                        XmlHelper.WriteAttribute(doc, columnCode, node, "name");
                                        // The attribute named by AttributeNameInXml holds the
                                        // column's Name, or an empty string when the cell has no
                                        // value object.
                                        XmlHelper.WriteAttribute(doc, columnInfo.Value?.Name ?? string.Empty, node, tableValidate.AttributeNameInXml);
                                        specializedNode.AppendChild(node);
                                        currentIndex++;
                                    }

                                    // For OR tables a keyid element numbers the group a row
                                    // belongs to. The count restarts at 0 when PId changes and
                                    // rises by one whenever the table id differs from the previous
                                    // OR row's. Example: two rows of table T1 and one of T2 under
                                    // the same PId get 1, 1, 2; a row from a table under a new PId
                                    // starts again at 1.
                                    if (tableValidate.IsOr == bool.TrueString)
                                    {
                                        if (plIdPre != tableValidate.PId)
                                        {
                                            columnIndex = 0;
                                        }
                                        plIdPre = tableValidate.PId;

                                        if (recordIdPre != tableValidate.Id)
                                        {
                                            columnIndex++;
                                        }
                                        recordIdPre = tableValidate.Id;

                                        //可变柱标识码element
                                        XmlNode keyidNode = doc.CreateElement("keyid");
                                        XmlHelper.WriteNodeValue(keyidNode, columnIndex.ToString());
                                        // The keyid takes the order after the last written column,
                                        // because currentIndex has already been advanced past it.
                                        XmlHelper.WriteAttribute(doc, currentIndex.ToString(), keyidNode, "order");
                                        var keyIdCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, currentIndex);
                                        XmlHelper.WriteAttribute(doc, keyIdCode, keyidNode, "name");
                                        XmlHelper.WriteAttribute(doc, "biaoshiMa", keyidNode, tableValidate.AttributeNameInXml);
                                        specializedNode.AppendChild(keyidNode);
                                    }
                                }
                                // Rows whose TabRows is null are still appended, with just order
                                // and plId, and still advance pl.
                                rowParentNode.AppendChild(specializedNode);
                                pl++;
                            }
                    }

                    // Adds one keyid child to each node matching the given parent path; the first
                    // and third sets use the literal order "6".
                    AppendFlagKeyNodes(doc, "FLAG_PARENT_XPATH_1", "6", "FLAG_KEY_NAME_1", "FLAG_KEY_VALUE_1");
                    AppendFlagKeyNodes(doc, "FLAG_PARENT_XPATH_2", "FLAG_KEY_ORDER_2", "FLAG_KEY_NAME_2", "FLAG_KEY_VALUE_2");
                    AppendFlagKeyNodes(doc, "FLAG_PARENT_XPATH_3", "6", "FLAG_KEY_NAME_3", "FLAG_KEY_VALUE_3");

                    #region  标书封套
                    // Each pair builds text from the project tables with GetZzContent, with the
                    // flag combination differing per call, and passes it with the named constant
                    // to SetXmlContent.
                    string changxin = Env_Pelterix.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "标书封套", true, true, false, false);
                    CheckAndGenerateUtil.SetXmlContent(doc, FileContentConst.标书封套CN_CX, changxin);

                    string lianhe = Env_Pelterix.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "标书封套-联合体", true, false, true, false);
                    CheckAndGenerateUtil.SetXmlContent(doc, FileContentConst.标书封套CN_LHT, lianhe);

                    string add = Env_Pelterix.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "-标书封套-加章", true, false, false, true);
                    CheckAndGenerateUtil.SetXmlContent(doc, FileContentConst.标书封套加章CN, add);
                    #endregion

                    #region 授权批复
                    string content = Env_Pelterix.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "授权批复", false, true, false, false);
                    CheckAndGenerateUtil.SetXmlContent(doc, FileContentConst.授权批复CN, content);
                    #endregion

                    #region  标书封套
                    string columnChangxin = Env_Pelterix.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "标书封套", false, true, false, false);
                    CheckAndGenerateUtil.SetXmlContent(doc, FileContentConst.标书封套COLUMN_CX, columnChangxin);

                    string columnDocument = Env_Pelterix.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "标书封-quanrenkong", false, false, true, false);
                    CheckAndGenerateUtil.SetXmlContent(doc, FileContentConst.标书封套COLUMN_DOCUMENT, columnDocument);

                    string columnFzList = Env_Pelterix.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "标书封套-quanrenkong", false, false, false, true);
                    CheckAndGenerateUtil.SetXmlContent(doc, FileContentConst.标书封套COLUMN_FZLIST, columnFzList);
                    #endregion

                    // The backup path is built from the application base directory and the project
                    // id; GenerateRecontent overwrites that file with the template copy and
                    // returns the XML it leaves there.
                    string backup = AppDomain.CurrentDomain.BaseDirectory + "\\Content\\BackUp\\" + currentProjectInfo.ProjectID + ".xml";
                    string recontent = GenerateRecontent(currentProjectInfo, backup, validInfoList, xElementConfig, templateXmlPath);

                    // When the template had no root/data node, recontent is an empty string and
                    // that is what gets written here.
                    XmlNode nodefj = doc.SelectSingleNode("xmlData/recontent");
                    if (nodefj != null)
                    {
                        XmlHelper.WriteNodeValue(nodefj, recontent);
                    }

                    #region 删除原项目编号，插入新的Column项目编号
                    //当用户变单项目进行生成，生成报文的时候项目编号修改直接删除
                    if (currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "projectName")
                        .Select(x => x.Value).FirstOrDefault() == "6.修改项目为单项目")
                    {
                        // Reached when the projectName field holds that exact text: the two column
                        // coding nodes get fixed message texts, and either node is skipped if it
                        // is missing.
                        var projectNumNode = doc.SelectSingleNode("xmlData/tablecolumncodinglistColumnCodinglist8");
                        if (projectNumNode != null)
                        {
                            XmlHelper.WriteNodeValue(projectNumNode, ValidationMessage.MESSAGE_4236);
                        }

                        projectNumNode = doc.SelectSingleNode("xmlData/tablecolumncodinglistColumnCodinglist9");
                        if (projectNumNode != null)
                        {
                            XmlHelper.WriteNodeValue(projectNumNode, ValidationMessage.MESSAGE_4235);
                        }
                    }
                    #endregion

                    // Saving first matters, because GenerateXmlmFile copies the file at destPath
                    // and receives the spglAlgId read back from the edited root. A failure inside
                    // that call still ends in the catch and a false return, even though destPath
                    // has already been saved.
                    doc.Save(destPath);
                    returnvalue = true;
                    GenerateXmlmFile(currentProjectInfo, destPath, XmlHelper.GetXmlAttributeValue(xmlRootNode, "spglAlgId"));
                }
            }
            catch (Exception ce)
            {
                // The full exception goes to the log, while callers get only its message.
                LogHelper.WriteLog("生成报文内容失败。错误原因：" + ce);
                errorMsg = ce.Message;
                return false;
            }
            return returnvalue;
        }

        /// <summary>
        /// Each node matched by parentXPath gets one appended keyid carrying order, name and a
        /// fixed desc. Its text is flaggedValue when the node's FLAG_NODE_XPATH child has exactly
        /// the text FLAG_NODE_VALUE, and empty otherwise. With no matching node nothing is added.
        /// </summary>
        private static void AppendFlagKeyNodes(XmlDocument doc, string parentXPath, string order, string name, string flaggedValue)
        {
            foreach (XmlNode parentNode in doc.SelectNodes(parentXPath))
            {
                XmlElement keyidNode = doc.CreateElement("keyid");
                XmlHelper.WriteAttribute(doc, order, keyidNode, "order");
                XmlHelper.WriteAttribute(doc, name, keyidNode, "name");
                XmlHelper.WriteAttribute(doc, "FLAG_KEY_DESC", keyidNode, "desc");
                XmlNode flagNode = parentNode.SelectSingleNode("FLAG_NODE_XPATH");
                if (flagNode != null && flagNode.InnerText == "FLAG_NODE_VALUE")
                {
                    XmlHelper.WriteNodeValue(keyidNode, flaggedValue);
                }
                else
                {
                    XmlHelper.WriteNodeValue(keyidNode, "");
                }
                parentNode.AppendChild(keyidNode);
            }
        }

        /// <summary>
        /// destPath here is the backup file, not the generated bid file. The method writes the
        /// fields GenerateFile skipped, those with IsEvaluate equal to "True", into a copy of the
        /// template's data section and adds a few computed fields and an evaluation-standard list.
        /// It saves that as the backup and returns its XML, or an empty string when the template
        /// has no root/data node.
        /// </summary>
        private string GenerateRecontent(BidderFileInfo currentProjectInfo, string destPath, ThreadSafeObservableCollection<ValidateInfo> validInfoList, XElement xElementConfig, string templateXmlPath)
        {
            // Overwrites any previous backup with the template folder's document.xml (the file the
            // check copies and generates); throws if it is missing, which fails the whole generation.
            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
            // templateXmlPath is joined by plain concatenation, so it must end with a path
            // separator.
            File.Copy(templateXmlPath + "document.xml", destPath, true);
            var ret = "";
            var xDoc = new XmlDocument();
            xDoc.Load(destPath);

            // With no root/data node nothing below runs, the backup keeps the raw template copy
            // and the method returns an empty string.
            var recontentNode = xDoc.SelectSingleNode("root/data");
            if (recontentNode != null)
            {
                var clearDoc = new XmlDocument();
                clearDoc.AppendChild(clearDoc.CreateXmlDeclaration("1.0", "UTF-8", ""));
                var node1 = clearDoc.ImportNode(recontentNode, true);
                // Only the data element's own attributes are dropped; attributes on its
                // descendants are kept.
                node1.Attributes.RemoveAll();
                // The imported data node is placed under a new root element, so the root/data
                // paths below match it.
                var clearRoot = clearDoc.CreateElement("root");
                clearRoot.AppendChild(node1);
                clearDoc.AppendChild(clearRoot);

                // Nodes are found with SelectSingleNode against the wrapped document, so an
                // XmlNodePath has to resolve from the document root, as root/data/... does. Fields
                // without a matching node are skipped rather than created.
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    var valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    if (valid == null || valid.IsEvaluate != bool.TrueString) //没有值或没有赋税 就值为不考察 所以不执行
                        continue;
                    var xmlNodePath = valid.XmlNodePath;
                    if (string.IsNullOrEmpty(xmlNodePath)) //执行下一个校验属性
                        continue;
                    XmlNode node = clearDoc.SelectSingleNode(xmlNodePath);

                    if (node != null)
                    {
                        XmlHelper.WriteNodeValue(node, baseInfo.Value);
                    }
                }

                // Runs after the loop, so the projectName value replaces whatever a mapped field
                // may have written to XSNCXH.
                var stu = clearDoc.SelectSingleNode("root/data/XSNCXH");
                if (stu != null)
                {
                    var projectNameInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "projectName");
                    if (projectNameInfo != null)
                    {
                        stu.InnerText = projectNameInfo.Value;
                    }
                }

                //唯一的供应商网站编号
                var wzbh = clearDoc.SelectSingleNode("root/data/XSNEDBH");
                if (wzbh != null)
                {
                    // InnerXml parses the text as markup. The value is left-padded with zeros to
                    // two characters and suffixed: "7" becomes "07VALUE_SUFFIX", "123" becomes
                    // "123VALUE_SUFFIX", and an empty value becomes "EMPTY_VALUE" plus the suffix.
                    // With no GYSWZBH field the query yields null.
                    wzbh.InnerXml = currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "GYSWZBH").
                    Select(x => (string.IsNullOrEmpty(x.Value) ? "EMPTY_VALUE" : x.Value.PadLeft(2, '0')) + "VALUE_SUFFIX").FirstOrDefault();
                }

                //唯一的供应商网站地址
                var wzzd = clearDoc.SelectSingleNode("root/data/XSNWBK");
                if (wzzd != null)
                {
                    // Same padding and suffix rule as above, applied to the GYSWZZD field.
                    wzzd.InnerXml = currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "GYSWZZD").
                    Select(x => (string.IsNullOrEmpty(x.Value) ? "EMPTY_VALUE" : x.Value.PadLeft(2, '0')) + "VALUE_SUFFIX").FirstOrDefault();
                }

                //额外的评审标准
                var pszlbz = clearDoc.SelectSingleNode("root/data/TQRYNEWUNALIUE");
                // The list is rebuilt from PrimaryEvaluateInfoList. Existing children are removed,
                // then each item becomes a record whose order counts from 1 and whose jgId is that
                // number zero-padded to three digits, e.g. the twelfth item gets order "12" and
                // jgId "012". Each record holds six child records in a fixed order.
                if (pszlbz != null)
                {
                    pszlbz.InnerXml = string.Empty;
                    int columnIndex = 0;
                    foreach (var item in currentProjectInfo.PrimaryEvaluateInfoList)
                    {
                        var xmlnode = clearDoc.CreateElement("record");
                        XmlHelper.WriteAttribute(clearDoc, (++columnIndex).ToString(), xmlnode, "order");
                        XmlHelper.WriteAttribute(clearDoc, columnIndex.ToString().PadLeft(3, '0'), xmlnode, "jgId");

                        var node = clearDoc.CreateElement("record");
                        XmlHelper.WriteAttribute(clearDoc, "1", node, "order");
                        XmlHelper.WriteAttribute(clearDoc, "ns13:sernum", node, "name");
                        XmlHelper.WriteAttribute(clearDoc, "biaoTM", node, "desc");
                        XmlHelper.WriteNodeValue(node, item.TitleNum);
                        xmlnode.AppendChild(node);

                        node = clearDoc.CreateElement("record");
                        XmlHelper.WriteAttribute(clearDoc, "2", node, "order");
                        XmlHelper.WriteAttribute(clearDoc, "ns13:content", node, "name");
                        XmlHelper.WriteAttribute(clearDoc, "biaoTNTent", node, "desc");
                        XmlHelper.WriteNodeValue(node, item.Content);
                        xmlnode.AppendChild(node);

                        node = clearDoc.CreateElement("record");
                        XmlHelper.WriteAttribute(clearDoc, "3", node, "order");
                        XmlHelper.WriteAttribute(clearDoc, "ns13:psys", node, "name");
                        XmlHelper.WriteAttribute(clearDoc, "bzPaiSLun", node, "desc");
                        XmlHelper.WriteNodeValue(node, item.PSYS);
                        xmlnode.AppendChild(node);

                        node = clearDoc.CreateElement("record");
                        XmlHelper.WriteAttribute(clearDoc, "4", node, "order");
                        XmlHelper.WriteAttribute(clearDoc, "ns13:psflag", node, "name");
                        XmlHelper.WriteAttribute(clearDoc, "psBZh", node, "desc");
                        XmlHelper.WriteNodeValue(node, item.PSBZ);
                        xmlnode.AppendChild(node);

                        node = clearDoc.CreateElement("record");
                        XmlHelper.WriteAttribute(clearDoc, "5", node, "order");
                        XmlHelper.WriteAttribute(clearDoc, "ns13:psflagAlg", node, "name");
                        XmlHelper.WriteAttribute(clearDoc, "biAStUNA", node, "desc");
                        XmlHelper.WriteNodeValue(node, item.FileNodeNew);
                        xmlnode.AppendChild(node);

                        node = clearDoc.CreateElement("record");
                        XmlHelper.WriteAttribute(clearDoc, "6", node, "order");
                        XmlHelper.WriteAttribute(clearDoc, "ns13:fileContent", node, "name");
                        XmlHelper.WriteAttribute(clearDoc, "biaoshiMing", node, "desc");
                        XmlHelper.WriteNodeValue(node, item.PSFF);
                        xmlnode.AppendChild(node);

                        pszlbz.AppendChild(xmlnode);
                    }
                }

                // The wrapper root is removed again by putting the data element in its place, so
                // the saved backup and the returned InnerXml have data as the document element,
                // after the UTF-8 declaration.
                clearDoc.ReplaceChild(node1, clearRoot);
                clearDoc.Save(destPath);
                ret = clearDoc.InnerXml;
            }

            return ret;
        }

        /// <summary>
        /// Copies the XML generation has just saved to an .XMLM next to the backup and fills each
        /// node that has a columnsign attribute with the project field of that name; fields not found are written as null.
        /// </summary>
        private void GenerateXmlmFile(BidderFileInfo currentProjectInfo, string templateXmlPath, string spglAlgId)
        {
            // The .XMLM file shares the project id and BackUp folder with the .xml backup written
            // by GenerateRecontent; the copy overwrites any earlier one.
            var destPath = AppDomain.CurrentDomain.BaseDirectory + "\\Content\\BackUp\\" + currentProjectInfo.ProjectID + ".XMLM";
            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
            File.Copy(templateXmlPath, destPath, true);
            var xDoc = new XmlDocument();
            xDoc.Load(destPath);
            var xlist = xDoc.SelectNodes("xmlData/tablecolumncolumncolumncoding/tablecolumnData-name");
            foreach (XmlNode node in xlist)
            {
                // Fields are matched on Name here, not on WordFieldName as elsewhere; only nodes
                // under that fixed path that have a columnsign attribute change.
                var codeAttrib = node.Attributes["columnsign"];
                if (codeAttrib != null)
                {
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(x => x.Name == codeAttrib.Value).
                      Select(x => x.Value).FirstOrDefault());
                }
            }
            // Set after the field fill, replacing the spglAlgId value copied over from the saved
            // file.
            xDoc.DocumentElement.SetAttribute("spglAlgId", spglAlgId);

            xDoc.Save(destPath);
        }

        /// <summary>
        /// Fills destPath in place like GenerateFile, but without the lock and without the
        /// recontent and .XMLM steps, and then rebuilds a bid-information record and bidder keyid
        /// nodes before saving. Returns true once saved; an exception is logged and gives false,
        /// with its message in errorMsg. It can change currentProjectInfo by adding or overwriting
        /// the consortium field.
        /// </summary>
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            bool returnvalue = false;
            errorMsg = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(destPath);
                XmlElement xmlRootNode = doc.DocumentElement;
                string developerId = xElementConfig.Attribute("BID_DEVELOPER_ATTRIBUTE") == null ? "" : xElementConfig.Attribute("BID_DEVELOPER_ATTRIBUTE").Value;

                string company = "";
                Assembly asm = Assembly.GetEntryAssembly();
                if (asm != null)
                {
                    object[] objs = asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (objs != null && objs.Length > 0)
                    {
                        company = ((AssemblyCompanyAttribute)objs[0]).Company;
                    }
                }

                // Same SPGL lookup as in GenerateFile: the lower-case attribute first, the
                // upper-case one as fallback.
                AttachmentFileInfo attachmentSPGLFileInfo = currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(x => x.FileType == AttachmentType.SPGL && !string.IsNullOrWhiteSpace(x.FileName));
                if (attachmentSPGLFileInfo != null)
                {
                    string spglConfigFilePath = currentProjectInfo.AttachmentDir + attachmentSPGLFileInfo.RelativePath;
                    if (File.Exists(spglConfigFilePath))
                    {
                        var spglElement = XElement.Load(spglConfigFilePath);
                        string strSpglAlgID = XmlHelper.GetXmlAttributeValue(spglElement, "spglAlgID");
                        if (string.IsNullOrEmpty(strSpglAlgID))
                        {
                            strSpglAlgID = XmlHelper.GetXmlAttributeValue(spglElement, "SPGLALGID");
                        }
                        xmlRootNode.SetAttribute("spglAlgId", strSpglAlgID);
                    }
                }

                xmlRootNode.SetAttribute("spglNb", company);
                xmlRootNode.SetAttribute("cpuInfoNb", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                xmlRootNode.SetAttribute("networkCardNb", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                xmlRootNode.SetAttribute("diskInfoNb", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                xmlRootNode.SetAttribute("generateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion);

                // 不接受联合体时，联合体标识固定为 False
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    // The caller's project list is changed here, so the forced "False" stays in
                    // currentProjectInfo after the call. A validation entry named
                    // CONSORTIUM_FIELD_NAME must exist, because its Id is read without a null
                    // check.
                    ProjectNumberInfo consortiumInfo = new ProjectNumberInfo();
                    consortiumInfo.Name = "CONSORTIUM_FIELD_NAME";
                    ValidateInfo consortiumValid = validInfoList.FirstOrDefault(v => v.Name == consortiumInfo.Name);
                    ProjectNumberInfo existingInfo = currentProjectInfo.ProjectInfoList.Where(x => x.Id == consortiumValid.Id).FirstOrDefault();
                    if (existingInfo == null)
                    {
                        consortiumInfo.Id = consortiumValid.Id;
                        consortiumInfo.Value = "False";
                        currentProjectInfo.ProjectInfoList.Add(consortiumInfo);
                    }
                    else
                    {
                        existingInfo.Value = "False";
                    }
                }

                // Unlike GenerateFile, this looks nodes up with SelectSingleNode, so a field whose
                // path is absent from the loaded document is skipped. The IsEvaluate, LinkID and
                // hiding rules are the same as there.
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    ValidateInfo valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    if (valid == null || valid.IsEvaluate == bool.TrueString)
                        continue;
                    string xmlNodePath = valid.XmlNodePath;
                    if (string.IsNullOrEmpty(xmlNodePath))
                        continue;
                    XmlNode node = doc.SelectSingleNode(xmlNodePath);
                    if (node == null)
                        continue;
                    if (!(string.IsNullOrEmpty(valid.LinkID) || !baseInfo.IsHide || (valid.Type == ValidationType.TEXT_DATATYPE && valid.XmlSaveType != "long")))
                        continue;

                    if (string.IsNullOrEmpty(baseInfo.Value))
                    {
                        XmlHelper.WriteNodeValue(node, baseInfo.Value);
                        continue;
                    }

                    string nodeValue;
                    if (valid.Type.Contains(ValidationType.DATETIME_DATATYPE))
                    {
                        // An exact date type gives a date only; any other type containing it gives
                        // seconds. Unparseable text throws and fails the call.
                        string format = valid.Type == ValidationType.DATETIME_DATATYPE ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss";
                        nodeValue = Convert.ToDateTime(baseInfo.Value).ToString(format);
                    }
                    else
                    {
                        nodeValue = baseInfo.Value;
                    }
                    XmlHelper.WriteNodeValue(node, nodeValue);
                }

                // The same cross-table counters as in GenerateFile: rowOrder for rows,
                // orGroupIndex with lastRecordId and lastParentId for OR groups, and
                // clearedParents for parents emptied once.
                int orGroupIndex = 0;
                string lastRecordId = "";
                string lastParentId = "";
                List<string> clearedParents = new List<string>();
                int rowOrder = 1;
                string lastTableCode = "";
                foreach (var tableInfo in currentProjectInfo.ProjectTableList)
                {
                    XElement tableElement = xElementConfig.Elements("Table").Elements("Table").FirstOrDefault(t =>
                        t.Attribute("id") != null && t.Attribute("id").Value == tableInfo.Id);
                    if (tableElement == null || tableElement.Attribute("msxmlNodePath") == null ||
                        string.IsNullOrEmpty(tableElement.Attribute("msxmlNodePath").Value))
                        continue;

                    string parentPath = tableElement.Attribute("msxmlNodePath").Value;
                    XmlNode parentNode = doc.SelectSingleNode(parentPath) ?? doc.CreateElement(tableInfo.Name);
                    if (!clearedParents.Contains(parentPath))
                    {
                        parentNode.InnerXml = "";
                        clearedParents.Add(parentPath);
                    }

                    // rowOrder restarts per table unless an OR table follows one with the same
                    // Code.
                    if (!tableInfo.IsOr || lastTableCode != tableInfo.Code)
                    {
                        rowOrder = 1;
                    }
                    lastTableCode = tableInfo.Code;

                    if (tableInfo.TabRows == null)
                        continue;

                    foreach (var rowInfo in tableInfo.TabRows)
                    {
                        TableValidate tableValidate = validTableList.FirstOrDefault(t => t.Id == tableInfo.Id);
                        // As in GenerateFile, the table's validation entry must exist, or this
                        // line throws.
                        XmlNode rowNode = doc.CreateElement(tableValidate.XmlRowName);
                        XmlHelper.WriteAttribute(doc, rowOrder.ToString(), rowNode, "order");
                        XmlHelper.WriteAttribute(doc, CheckAndGenerateUtil.GetJGCode(rowOrder), rowNode, "plId");

                        if (rowInfo.TabRows != null)
                        {
                            int cellOrder = 1;
                            foreach (var cell in rowInfo.TabRows)
                            {
                                ValidateInfo valid = validInfoList.FirstOrDefault(v => v.Id == cell.Key);
                                // Columns with no entry, a hidden entry or no XmlNodePath are
                                // skipped before cellOrder advances, so order numbers stay
                                // consecutive among written cells.
                                if (valid == null || valid.IsHide || string.IsNullOrEmpty(valid.XmlNodePath))
                                    continue;

                                XmlNode cellNode = doc.CreateElement(valid.XmlNodePath);
                                bool hasValue = cell.Value != null && !string.IsNullOrEmpty(cell.Value.Value);
                                DateTime parsedDate;
                                if (valid.TypeInword == "xsGz")
                                {
                                    bool isTrue = hasValue && cell.Value.Value.ToLower() == "true";
                                    XmlHelper.WriteNodeValue(cellNode, isTrue ? "True" : "False");
                                }
                                else if (tableInfo.IsOr && valid.Identity == bool.TrueString)
                                {
                                    XmlHelper.WriteNodeValue(cellNode, rowOrder.ToString());
                                }
                                else if (hasValue)
                                {
                                    string cellValue = cell.Value.Value;
                                    if (valid.Type == ValidationType.DATETIME_DATATYPE && DateTime.TryParse(cellValue, out parsedDate))
                                    {
                                        cellValue = parsedDate.ToString("yyyy-MM-dd");
                                    }
                                    else if (valid.Type == ValidationType.DATETIME_DATATYPE_LONG && DateTime.TryParse(cellValue, out parsedDate))
                                    {
                                        // Unlike GenerateFile, long date columns use the entry's
                                        // OutputFormat when one is set, and minute precision
                                        // otherwise.
                                        cellValue = parsedDate.ToString(string.IsNullOrEmpty(valid.OutputFormat) ? "yyyy-MM-dd HH:mm" : valid.OutputFormat);
                                    }
                                    else if (valid.Type == ValidationType.TEXT_DATATYPE_LONG && DateTime.TryParse(cellValue, out parsedDate))
                                    {
                                        cellValue = parsedDate.ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    XmlHelper.WriteNodeValue(cellNode, cellValue);
                                }
                                else if (valid.Type == ValidationType.IMAGE_TYPE || (valid.InputValid ?? "").Contains("checkImgItemNull()"))
                                {
                                    // 图片为空时按模板写入默认值
                                    if (valid.OutputFormat == "checkImgNull")
                                    {
                                        // Reached for empty cells of image type or with
                                        // checkImgItemNull() in InputValid, and only when
                                        // OutputFormat is "checkImgNull"; other empty image cells
                                        // stay empty.
                                        XmlHelper.WriteNodeValue(cellNode, "Н@{Xf^");
                                    }
                                }

                                XmlHelper.WriteAttribute(doc, cellOrder.ToString(), cellNode, "order");
                                XmlHelper.WriteAttribute(doc, CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, cellOrder), cellNode, "name");
                                XmlHelper.WriteAttribute(doc, cell.Value.Name, cellNode, tableValidate.AttributeNameInXml);
                                rowNode.AppendChild(cellNode);
                                cellOrder++;
                            }

                            // OR group numbering follows the same rules as in GenerateFile: a
                            // reset on a new PId and plus one on a new table id.
                            if (tableValidate.IsOr == bool.TrueString)
                            {
                                if (lastParentId != tableValidate.PId)
                                {
                                    orGroupIndex = 0;
                                }
                                lastParentId = tableValidate.PId;

                                if (lastRecordId != tableValidate.Id)
                                {
                                    orGroupIndex++;
                                }
                                lastRecordId = tableValidate.Id;

                                XmlNode keyidNode = doc.CreateElement("keyid");
                                XmlHelper.WriteNodeValue(keyidNode, orGroupIndex.ToString());
                                XmlHelper.WriteAttribute(doc, cellOrder.ToString(), keyidNode, "order");
                                XmlHelper.WriteAttribute(doc, CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, cellOrder), keyidNode, "name");
                                XmlHelper.WriteAttribute(doc, "biaoshiMa", keyidNode, tableValidate.AttributeNameInXml);
                                rowNode.AppendChild(keyidNode);
                            }
                        }

                        parentNode.AppendChild(rowNode);
                        rowOrder++;
                    }
                }

                // When the node exists it is emptied and refilled with one record of order 1
                // holding ten keyid fields with orders 1 to 10, whose values come from project
                // fields by WordFieldName; a missing field yields null from GetProjectValue.
                XmlNode bidInfoNode = doc.SelectSingleNode("BID_INFO_XPATH");
                if (bidInfoNode != null)
                {
                    bidInfoNode.InnerXml = string.Empty;
                    int recordOrder = 1;
                    XmlNode recordNode = doc.CreateElement("record");
                    XmlHelper.WriteAttribute(doc, recordOrder.ToString(), recordNode, "order");
                    XmlHelper.WriteAttribute(doc, CheckAndGenerateUtil.GetJGCode(recordOrder), recordNode, "plId");

                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "1", "BID_FIELD_NAME_1", "BID_FIELD_DESC_1"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_1"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "2", "BID_FIELD_NAME_2", "BID_FIELD_DESC_2"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_2"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "3", "BID_FIELD_NAME_3", "BID_FIELD_DESC_3"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_3"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "4", "BID_FIELD_NAME_4", "BID_FIELD_DESC_4"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_4"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "5", "BID_FIELD_NAME_5", "BID_FIELD_DESC_5"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_5"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "6", "BID_FIELD_NAME_6", "BID_FIELD_DESC_6"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_6"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "7", "BID_FIELD_NAME_7", "BID_FIELD_DESC_7"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_7"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "8", "BID_FIELD_NAME_8", "BID_FIELD_DESC_8"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_8"));
                    XmlHelper.WriteNodeValue(AppendFieldNode(doc, recordNode, "9", "BID_FIELD_NAME_9", "BID_FIELD_DESC_9"), GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_9"));

                    // The tenth field is written only when its value parses as a date, and then
                    // cut to the date; otherwise its element stays empty.
                    XmlNode dateNode = AppendFieldNode(doc, recordNode, "10", "BID_FIELD_NAME_10", "BID_FIELD_DESC_10");
                    string dateValue = GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_10");
                    DateTime bidDate;
                    if (!string.IsNullOrEmpty(dateValue) && DateTime.TryParse(dateValue, out bidDate))
                    {
                        XmlHelper.WriteNodeValue(dateNode, bidDate.ToString("yyyy-MM-dd"));
                    }

                    bidInfoNode.AppendChild(recordNode);
                }

                // The bidder value is the same project field as the third bid-information field.
                string bidderValue = GetProjectValue(currentProjectInfo, "BID_FIELD_KEY_3");

                // Each matching holder gets the value in its existing bidder node, or, lacking
                // one, in a new keyid with order "4" appended at the end.
                foreach (XmlNode holderNode in doc.SelectNodes("BIDDER_PARENT_XPATH_1"))
                {
                    XmlNode bidderNode = holderNode.SelectSingleNode("BIDDER_NODE_XPATH_1");
                    if (bidderNode != null)
                    {
                        XmlHelper.WriteNodeValue(bidderNode, bidderValue);
                    }
                    else
                    {
                        XmlHelper.WriteNodeValue(AppendFieldNode(doc, holderNode, "4", "BIDDER_NAME_1", "BIDDER_DESC"), bidderValue);
                    }
                }

                // Holders without the next node are skipped. The new keyid goes just before that
                // node, and then the previous and next nodes get their order and name attributes
                // rewritten; the previous node and both attributes on each node must exist, or the
                // exception fails the call.
                foreach (XmlNode holderNode in doc.SelectNodes("BIDDER_PARENT_XPATH_2"))
                {
                    XmlNode nextNode = holderNode.SelectSingleNode("BIDDER_NEXT_XPATH");
                    if (nextNode == null)
                        continue;

                    XmlElement bidderNode = doc.CreateElement("keyid");
                    XmlHelper.WriteAttribute(doc, "BIDDER_ORDER_2", bidderNode, "order");
                    XmlHelper.WriteAttribute(doc, "BIDDER_NAME_2", bidderNode, "name");
                    XmlHelper.WriteAttribute(doc, "BIDDER_DESC", bidderNode, "desc");
                    XmlHelper.WriteNodeValue(bidderNode, bidderValue);
                    holderNode.InsertBefore(bidderNode, nextNode);

                    XmlNode previousNode = holderNode.SelectSingleNode("BIDDER_PREVIOUS_XPATH");
                    previousNode.Attributes["order"].Value = "PREVIOUS_ORDER";
                    previousNode.Attributes["name"].Value = "PREVIOUS_NAME";
                    nextNode.Attributes["order"].Value = "NEXT_ORDER";
                    nextNode.Attributes["name"].Value = "NEXT_NAME";
                }

                doc.Save(destPath);
                returnvalue = true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LogHelper.WriteLog("GenerateFileBid failed: " + ex);
                return false;
            }
            return returnvalue;
        }

        /// <summary>
        /// Creates a keyid element with order, name and desc, appends it to parent and returns it
        /// so the caller can write its value.
        /// </summary>
        private static XmlNode AppendFieldNode(XmlDocument doc, XmlNode parent, string order, string name, string desc)
        {
            XmlNode fieldNode = doc.CreateElement("keyid");
            XmlHelper.WriteAttribute(doc, order, fieldNode, "order");
            XmlHelper.WriteAttribute(doc, name, fieldNode, "name");
            XmlHelper.WriteAttribute(doc, desc, fieldNode, "desc");
            parent.AppendChild(fieldNode);
            return fieldNode;
        }

        /// <summary>
        /// Returns the Value of the first project field whose WordFieldName matches, or null when
        /// none does.
        /// </summary>
        private static string GetProjectValue(BidderFileInfo currentProjectInfo, string wordFieldName)
        {
            return currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == wordFieldName)
                .Select(x => x.Value).FirstOrDefault();
        }
    }
}
