/*
 * Fills an XML file that already exists at destPath with a project's data. Per-field ValidateInfo
 * rules, per-table TableValidate rules and the TableInfo section of the XElement config steer what
 * is written. GenerateFile and GenerateFileBid both stamp the root, write basic fields to mapped
 * nodes, rebuild table nodes as numbered rows and rebuild a custom-attachment list, then save.
 * GenerateFile runs under a static lock; it also builds a companion document from a copied
 * template through GetXmlData, embeds that XML, and refreshes a copied ZzOr.xml through
 * LinGenerateXml. GenerateFileBid instead adds a consortium default, a one-row bid summary and
 * bid-mode nodes.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace FileVerification.DataService.Areas.Sj
{
    /// <summary>
    /// Holds no instance state, so the only things shared between calls are the static lock and the
    /// files written under the resource folder.
    /// </summary>
    public class DataGenerateService_Sj : IDataGenerateService
    {
        /// <summary>
        /// Static, so it serializes GenerateFile across every instance of the class;
        /// GenerateFileBid never takes it and can run alongside a GenerateFile call.
        /// </summary>
        static object lockObj = new object();
        /// <summary>
        /// Returns true only after the main document is saved and LinGenerateXml completes. Any
        /// exception is logged, its message goes into errorMsg and false is returned. A document
        /// without a root element returns false with errorMsg left empty. validTableList defaults
        /// to null but must be supplied whenever a mapped table has rows.
        /// </summary>
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                // The whole generation runs under the lock, including the resource files written
                // by GetXmlData and LinGenerateXml, so two GenerateFile calls for the same project
                // cannot interleave their copies and saves.
                lock (lockObj)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // destPath is both input and output: its current contents serve as the
                    // template the values are written into, and the same path is overwritten at
                    // the end.
                    xmlDoc.Load(destPath);
                    if (xmlDoc.DocumentElement == null)
                    {
                        return result;
                    }
                    var appresolver = xElementConfig.Attribute("appResolver") == null ? "" : xElementConfig.Attribute("appResolver").Value;
                    var ProjectVersionNumber = xElementConfig.Attribute("ProjectVersionNumber") == null ? "" : xElementConfig.Attribute("ProjectVersionNumber").Value;
                    var AppVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();

                    string ceateName = "";
                    Assembly ass = Assembly.GetEntryAssembly();
                    if (ass != null)
                    {
                        object[] att = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (att != null && att.Length > 0)
                        {
                            ceateName = ((AssemblyCompanyAttribute)att[0]).Company;
                        }
                    }
                    // appResolver is written only when the config supplies a non-empty value;
                    // otherwise any value already in the file stays as it is.
                    if (!string.IsNullOrEmpty(appresolver))
                    {
                        xmlDoc.DocumentElement.SetAttribute("appResolver", appresolver);
                    }
                    // The company name comes from AssemblyCompanyAttribute on the entry assembly;
                    // with no such attribute it stays empty but is still written, replacing any
                    // earlier value.
                    xmlDoc.DocumentElement.SetAttribute("ceateName", ceateName);
                    xmlDoc.DocumentElement.SetAttribute("cpu", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xmlDoc.DocumentElement.SetAttribute("nic_address", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xmlDoc.DocumentElement.SetAttribute("disk_id", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Only year and month are kept, so two runs in the same month produce the same
                    // createTime.
                    xmlDoc.DocumentElement.SetAttribute("createTime", DateTime.Now.ToString("yyyy-MM"));

                    //生成项目基本信息节点
                    foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                    {
                        // Fields marked IsEvaluate == "true" are skipped here because GetXmlData
                        // writes exactly those into the companion document. Fields with no
                        // matching rule are dropped, and with duplicate Ids in validInfoList the
                        // first rule wins.
                        var valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                        if (valid == null || valid.IsEvaluate == "true")
                        {
                            continue;
                        }

                        string nodePath = valid.XmlNodePath;

                        if (string.IsNullOrEmpty(nodePath))
                        {
                            continue;
                        }
                        // GenerateFileBid uses SelectSingleNode here; this method resolves the
                        // node through XmlHelper.MakeXPath instead, and a null result skips the
                        // field.
                        var nodeArticles = XmlHelper.MakeXPath(xmlDoc, null, nodePath);
                        if (nodeArticles == null)
                        {
                            continue;
                        }
                        // A hidden field linked to another field (LinkID set) keeps the template
                        // node unchanged. The exception is a checkbox whose XmlSaveType is not
                        // "depend", which is still written even when hidden.
                        if (!string.IsNullOrEmpty(valid.LinkID) && baseInfo.IsHide && (valid.Type != "checkbox" || valid.XmlSaveType == "depend"))
                        {
                            continue;
                        }
                        // Empty or null values are written as they are before any date handling,
                        // so Convert.ToDateTime below only ever sees non-empty text.
                        if (string.IsNullOrEmpty(baseInfo.Value))
                        {
                            XmlHelper.WriteNodeValue(nodeArticles, baseInfo.Value);
                            continue;
                        }
                        // Every Type containing "date" is parsed. Exactly "date" gives yyyy-MM-dd,
                        // and any other such type (e.g. "dateMonth") gives yyyy-MM. An unparsable
                        // value throws FormatException, which aborts the whole run through the
                        // outer catch; table cells instead fall back to the raw text.
                        if (valid.Type.Contains("date"))
                        {
                            if (valid.Type == "date")
                            {
                                XmlHelper.WriteNodeValue(nodeArticles, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(nodeArticles, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM"));
                            }
                            continue;
                        }
                        // All other types are written verbatim.
                        XmlHelper.WriteNodeValue(nodeArticles, baseInfo.Value);
                    }

                    //生成表格数据
                    string currentIndexID = ""; //判断成组数据相同
                    string lastOrId = ""; //成组ByCode的Id
                    // Numbers rows (xh) and feeds jgzh. It carries across consecutive grouped
                    // tables that share a Code, so their rows form one continuous numbering.
                    int orRowIndex = 1;
                    // Tag paths already emptied during this run; a path is cleared only the first
                    // time any table maps to it.
                    List<string> listNode = new List<string>();
                    // Value for the extra seq column of grouped rows. It persists across tables
                    // and is reset only when the parent id (PId) changes.
                    int rowSeq = 0;
                    // Code of the previously processed table, used to decide whether grouped
                    // numbering continues.
                    string orCode = "";
                    foreach (var tableInfo in currentProjectInfo.ProjectTableList)
                    {
                        // The table's node path is the tag attribute of the config's
                        // TableInfo/table element whose id equals the table Id. Tables with no
                        // such element or an empty tag are skipped, and they leave orCode
                        // untouched.
                        var xTable = xElementConfig.Elements("TableInfo").Elements("table").FirstOrDefault(t => t.Attribute("id") != null && t.Attribute("id").Value == tableInfo.Id);
                        if (xTable == null || xTable.Attribute("tag") == null || string.IsNullOrEmpty(xTable.Attribute("tag").Value))
                        {
                            continue;
                        }
                        string tablenodePath = xTable.Attribute("tag").Value;
                        XmlNode tableNodeArticles = xmlDoc.SelectSingleNode(tablenodePath);
                        if (tableNodeArticles == null)
                        {
                            // When the tag path is not found, an element named after the table is
                            // created under the root to hold the rows.
                            tableNodeArticles = xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement(tableInfo.Name));
                        }
                        // Example: tables A and B are both tagged //list. A's turn empties the
                        // node and appends its rows, then B's turn appends after them. Tables
                        // sharing a tag therefore accumulate rows in ProjectTableList order.
                        if (!listNode.Contains(tablenodePath))
                        {
                            tableNodeArticles.InnerXml = "";
                            listNode.Add(tablenodePath);
                        }
                        //每次成组下标重置
                        if (!tableInfo.IsOr || orCode != tableInfo.Code)
                        {
                            // Reset unless this table is grouped and has the same Code as the
                            // previous one. Example: grouped tables A then B, both with Code "c"
                            // and two rows each: A writes xh 1,2 and B continues with 3,4. A table
                            // with a different Code, or with IsOr false, restarts at 1.
                            orRowIndex = 1;
                        }
                        // Updated for every table that reaches this point, grouped or not, so the
                        // next table always compares against this table's Code.
                        orCode = tableInfo.Code;
                        if (tableInfo.TabRows != null)
                        {
                            foreach (var tabRow in tableInfo.TabRows)
                            {
                                // validTableList must hold an entry for every table that has rows.
                                // Without one, validTable is null, the next line throws, and the
                                // outer catch returns false.
                                var validTable = validTableList.FirstOrDefault(t => t.Id == tableInfo.Id);
                                // The row element is named by XmlRowName. xh holds orRowIndex and
                                // jgzh holds the code CheckAndGenerateUtil.GetJGCode derives from
                                // it.
                                XmlNode dataRowNode = xmlDoc.CreateElement(validTable.XmlRowName);
                                XmlHelper.WriteAttribute(xmlDoc, orRowIndex.ToString(), dataRowNode, "xh");
                                string pinJieCode = CheckAndGenerateUtil.GetJGCode(orRowIndex);
                                XmlHelper.WriteAttribute(xmlDoc, pinJieCode, dataRowNode, "jgzh");
                                if (tabRow.TabRows != null)
                                {
                                    // Numbers only the columns actually written; skipped columns
                                    // do not advance it, so lh and the derived id stay contiguous.
                                    // Example: columns a, hidden b, c get lh 1 and 2.
                                    int rowindex = 1;
                                    foreach (var columnInfo in tabRow.TabRows)
                                    {
                                        // Each cell's Key is a ValidateInfo Id. Cells with no
                                        // rule, a hidden rule or no XmlNodePath are dropped.
                                        var validValue = validInfoList.FirstOrDefault(t => t.Id == columnInfo.Key);
                                        if (validValue == null || validValue.IsHide)
                                        {
                                            continue;
                                        }
                                        string columnPath = validValue.XmlNodePath;
                                        if (string.IsNullOrEmpty(columnPath))
                                        {
                                            continue;
                                        }
                                        // XmlNodePath serves here as an element name, not an
                                        // XPath, so for table columns it must be a valid XML name.
                                        // Otherwise CreateElement throws and the run fails.
                                        XmlNode columnNode = xmlDoc.CreateElement(columnPath);

                                        // Branch order matters: the checkbox test (on TypeInword,
                                        // not Type) comes first, then group identity, then
                                        // ordinary values. A checkbox writes the first literal
                                        // only for "true" in any letter case; null, empty or any
                                        // other text gives the second.
                                        if (validValue.TypeInword == "checkbox")
                                        {
                                            bool isSelect = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "true";
                                            XmlHelper.WriteNodeValue(columnNode, isSelect ? "是" : "否");
                                        }
                                        else if (tableInfo.IsOr && validValue.Identity == "true")//是否成组时配成字段赋值
                                        {
                                            // In a grouped table an Identity column ignores the
                                            // entered value and takes the row's running number.
                                            // For example, the third row of a continued group gets
                                            // 3.
                                            XmlHelper.WriteNodeValue(columnNode, orRowIndex.ToString());
                                        }
                                        else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                        {
                                            DateTime datTime;
                                            // Date types use TryParse; when parsing fails the
                                            // chain reaches the final else and the raw text is
                                            // written. Empty values reach none of these branches,
                                            // so the element is appended with no text.
                                            if (validValue.Type == "date" && DateTime.TryParse(columnInfo.Value.Value, out datTime))
                                            {
                                                XmlHelper.WriteNodeValue(columnNode, datTime.ToString("yyyy-MM-dd"));
                                            }
                                            else if (validValue.Type == "dateMonth" && DateTime.TryParse(columnInfo.Value.Value, out datTime))
                                            {
                                                // A fixed year-month pattern with literal
                                                // characters; GenerateFileBid lets OutputFormat
                                                // replace it.
                                                XmlHelper.WriteNodeValue(columnNode, datTime.ToString("yyyy年MM月"));
                                            }
                                            else if (validValue.Type == "dateMonths" && DateTime.TryParse(columnInfo.Value.Value, out datTime))
                                            {
                                                XmlHelper.WriteNodeValue(columnNode, datTime.ToString("yyyy-MM"));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                            }
                                        }

                                        // lh and id are written on every appended column, whether
                                        // or not it received a value.
                                        XmlHelper.WriteAttribute(xmlDoc, rowindex.ToString(), columnNode, "lh");
                                        // The id comes from CheckAndGenerateUtil.GetColumnCode
                                        // with the table Code and rowindex, so it shifts whenever
                                        // column skipping changes.
                                        string columnCode = CheckAndGenerateUtil.GetColumnCode(validTable.Code, rowindex);
                                        XmlHelper.WriteAttribute(xmlDoc, columnCode, columnNode, "id");
                                        // The name attribute is written from columnInfo.Value.Name
                                        // only when Value is non-null; a null Value leaves it
                                        // unwritten.
                                        if (columnInfo.Value != null)
                                        {
                                            XmlHelper.WriteAttribute(xmlDoc, columnInfo.Value.Name, columnNode, validTable.AttributeNameInXml);
                                        }
                                        dataRowNode.AppendChild(columnNode);
                                        rowindex++;
                                    }
                                    // Grouped rows get one extra trailing seq column whose lh is
                                    // rowindex, one past the last written column.
                                    if (validTable.IsOr == "true")
                                    {
                                        // rowSeq restarts for each parent id and grows once per
                                        // distinct table, not per row, because validTable is the
                                        // same for every row of a table. Example: tables T1 and T2
                                        // under PId P, then T3 under Q: all T1 rows get 1, T2 rows
                                        // get 2, and T3 rows get 1.
                                        if (lastOrId != validTable.PId)
                                        {
                                            rowSeq = 0;
                                        }
                                        lastOrId = validTable.PId;
                                        if (currentIndexID != validTable.Id)
                                        {
                                            rowSeq++;
                                        }
                                        currentIndexID = validTable.Id;
                                        XmlNode seqNode = xmlDoc.CreateElement("seq");
                                        XmlHelper.WriteNodeValue(seqNode, rowSeq.ToString());
                                        XmlHelper.WriteAttribute(xmlDoc, rowindex.ToString(), seqNode, "lh");
                                        string columnCode = CheckAndGenerateUtil.GetColumnCode(validTable.Code, rowindex);
                                        XmlHelper.WriteAttribute(xmlDoc, columnCode, seqNode, "id");
                                        XmlHelper.WriteAttribute(xmlDoc, "seq", seqNode, validTable.AttributeNameInXml);
                                        dataRowNode.AppendChild(seqNode);
                                    }
                                }
                                // Rows are appended even when they have no cells, so the xh
                                // numbering still advances.
                                tableNodeArticles.AppendChild(dataRowNode);
                                orRowIndex++;
                            }
                        }
                    }

                    //使用到的章节类别
                    var currentParagraph = Env_Sj.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "w1", true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "//ProjectParagraphUseType", currentParagraph);

                    //使用到的章节类别--不考虑
                    var currentParagraphNone = Env_Sj.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "w5", false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "//ProjectParagraphUseNoType", currentParagraphNone);

                    //获取复选框Xml保存字段数据
                    //第一次：判断‘开标一览表,价格清单’是否选中、‘投标报价表’是正本还是副本；第二次：收集挂靠数据存入Xml
                    var confirm = System.AppDomain.CurrentDomain.BaseDirectory + @"..\FileVerification.Resource\" + currentProjectInfo.ProjectID + @"\DocAttachment\Word\投标人提供其他资料（示例代理机构2020年5月）.xml";
                    // Returns the companion document's full XML, declaration included. If the
                    // template has no invitationBook node, it returns an empty string.
                    string result1 = GetXmlData(currentProjectInfo, confirm, validInfoList, xElementConfig, templateXmlPath);

                    XmlNode findNode = xmlDoc.SelectSingleNode("//installationContent_collect");
                    if (findNode != null)
                    {
                        // That XML is passed to WriteNodeValue as this node's value; when the
                        // target node is missing it is not stored in the main document.
                        XmlHelper.WriteNodeValue(findNode, result1);
                    }

                    // Only the first ProjectInfoList entry with this WordFieldName counts. When
                    // its value equals the literal, the first validity descendant under
                    // ProjectBidderListCheck receives the same literal and the first XGBZ
                    // descendant is cleared.
                    var currentCheckProject = currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "#PR_Invoice_type").Select(x => x.Value).FirstOrDefault();
                    if (currentCheckProject == "增值税专用发票")
                    {
                        XmlNode findNodePRTTCheck = xmlDoc.SelectSingleNode("//ProjectBidderListCheck//validity");
                        if (findNodePRTTCheck != null)
                        {
                            XmlHelper.WriteNodeValue(findNodePRTTCheck, "增值税专用发票");
                        }

                        findNodePRTTCheck = xmlDoc.SelectSingleNode("//ProjectBidderListCheck//XGBZ");
                        if (findNodePRTTCheck != null)
                        {
                            XmlHelper.WriteNodeValue(findNodePRTTCheck, "");
                        }
                    }

                    //兼容分公司去掉分公司的逻辑
                    foreach (XmlNode item in xmlDoc.SelectNodes("//project_bidder_info"))
                    {
                        // A blank con11_value gets a fixed placeholder text only when con5_value
                        // exists and does not contain the checked literal. Blocks lacking either
                        // child are left alone.
                        XmlNode findFivalueNode = item.SelectSingleNode("con5_value");
                        XmlNode findAffiliates = item.SelectSingleNode("con11_value");
                        if (findFivalueNode != null)
                        {
                            if (!(findFivalueNode.InnerText ?? "").Contains("分公司"))
                            {
                                if (findAffiliates != null)
                                {
                                    if (string.IsNullOrWhiteSpace(findAffiliates.InnerText))
                                    {
                                        XmlHelper.WriteNodeValue(findAffiliates, "供应商处无分公司，请忽略。");
                                    }
                                }
                            }
                        }
                    }


                    //(加载完路径之后再次判断)生成附件列表数据
                    XmlNode attachmentNode = xmlDoc.SelectSingleNode("//bidAttachmentFile");
                    if (attachmentNode != null)
                    {
                        // The node is emptied even when there are no attachments, so no stale
                        // entries from the template survive.
                        attachmentNode.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int indexValue = 1;
                            // Only attachments of type AttachmentType.自定义 are listed, and the
                            // numbering counts only these.
                            foreach (var attachData in currentProjectInfo.AttachmentFileInfoList.Where(a => a.FileType == AttachmentType.自定义))
                            {
                                XmlNode attachNodeIndex = xmlDoc.CreateElement("levelString");
                                XmlHelper.WriteAttribute(xmlDoc, indexValue.ToString(), attachNodeIndex, "xh");
                                // Here jgzh is a zero-padded three-digit index, not GetJGCode. For
                                // example 7 gives "007", while 1000 stays "1000" because PadLeft
                                // never truncates.
                                XmlHelper.WriteAttribute(xmlDoc, indexValue.ToString().PadLeft(3, '0'), attachNodeIndex, "jgzh");

                                // Each attachment row has three seq columns: its index, the file
                                // name and a fixed "/" path.
                                XmlNode attachSeqNode = xmlDoc.CreateElement("seq");
                                XmlHelper.WriteAttribute(xmlDoc, "seq", attachSeqNode, "lh");
                                XmlHelper.WriteAttribute(xmlDoc, "bidAttachmentFile_levelString", attachSeqNode, "id");
                                XmlHelper.WriteAttribute(xmlDoc, "name_inxml", attachSeqNode, "itme");
                                XmlHelper.WriteNodeValue(attachSeqNode, indexValue.ToString());
                                attachNodeIndex.AppendChild(attachSeqNode);
                                // Incremented after the first column is written, so the index seq
                                // and the xh attribute carry the same number.
                                indexValue++;

                                attachSeqNode = xmlDoc.CreateElement("seq");
                                XmlHelper.WriteAttribute(xmlDoc, "fileName", attachSeqNode, "lh");
                                XmlHelper.WriteAttribute(xmlDoc, "bidAttachmentFile_fileName", attachSeqNode, "id");
                                XmlHelper.WriteAttribute(xmlDoc, "name", attachSeqNode, "itme");
                                XmlHelper.WriteNodeValue(attachSeqNode, attachData.FileName);
                                attachNodeIndex.AppendChild(attachSeqNode);

                                attachSeqNode = xmlDoc.CreateElement("seq");
                                XmlHelper.WriteAttribute(xmlDoc, "filePath", attachSeqNode, "lh");
                                XmlHelper.WriteAttribute(xmlDoc, "bidAttachmentFile_filePath", attachSeqNode, "id");
                                XmlHelper.WriteAttribute(xmlDoc, "name", attachSeqNode, "itme");
                                XmlHelper.WriteNodeValue(attachSeqNode, "/");
                                attachNodeIndex.AppendChild(attachSeqNode);
                                attachmentNode.AppendChild(attachNodeIndex);
                            }
                        }
                    }
                    // Saved before LinGenerateXml runs; if that call throws, the main file is
                    // already written yet the method returns false.
                    xmlDoc.Save(destPath);
                    LinGenerateXml(currentProjectInfo, templateXmlPath);
                    result = true;
                }
                
            }
            catch (Exception ex)
            {
                // The log gets the full exception with a fixed prefix, while errorMsg carries only
                // the message.
                LogHelper.WriteLog("生成待编辑xml文件" + ex);
                errorMsg = ex.Message;
                return false;
            }
            return result;
        }

        /// <summary>
        /// Builds the companion document. It copies the template to destPath, creating the folder
        /// and overwriting any old copy. It then lifts the invitationBook element into a new UTF-8
        /// document as the root, fills it and saves it back to destPath. A missing template file
        /// throws into GenerateFile's catch. A template without invitationBook leaves the raw copy
        /// on disk and returns an empty string.
        /// </summary>
        static string GetXmlData(BidderFileInfo currentBindInfo, string destPath, ThreadSafeObservableCollection<ValidateInfo> validInfoList, XElement xElementConfig, string templateXmlPath)
        {
            string xmlresult = string.Empty;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destPath));
            System.IO.File.Copy(templateXmlPath + @"\DocAttachment\Word\投标人提供其他资料（示例代理机构2020年5月）.xml", destPath, true);
            XmlDocument xmlAttachDoc = new XmlDocument();
            xmlAttachDoc.Load(destPath);
            // Only the first invitationBook anywhere in the template is used.
            var currentBNode = xmlAttachDoc.SelectSingleNode("//invitationBook");
            if (currentBNode != null)
            {
                XmlDocument xmlDocResult = new XmlDocument();
                xmlDocResult.AppendChild(xmlDocResult.CreateXmlDeclaration("1.0", "UTF-8", string.Empty));
                // ImportNode with deep set to true copies the whole subtree into the new document,
                // which must happen before it can be appended there. RemoveAll clears attributes
                // on the imported root only.
                XmlNode currentNode = xmlDocResult.ImportNode(currentBNode, true);
                currentNode.Attributes.RemoveAll();
                xmlDocResult.AppendChild(currentNode);

                //第一次：判断‘开标一览表,价格清单’是否选中、‘投标报价表’是正本还是副本
                foreach (var baseInfo in currentBindInfo.ProjectInfoList)
                {
                    // The mirror of GenerateFile's filter: only IsEvaluate == "true" fields land
                    // here. They are written verbatim, with no hidden, link or date handling.
                    var valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    if (valid == null || valid.IsEvaluate != "true")
                    {
                        continue;
                    }

                    string nodePath = valid.XmlNodePath;
                    if (!string.IsNullOrEmpty(nodePath))
                    {
                        // XPaths resolve against the new document, whose root is now the former
                        // invitationBook element; unmatched paths are skipped.
                        XmlNode nodeArticles = xmlDocResult.SelectSingleNode(nodePath);
                        if (nodeArticles != null)
                        {
                            XmlHelper.WriteNodeValue(nodeArticles, baseInfo.Value);
                        }
                    }
                }

                //第二次’收集挂靠数据存入Xml’
                XmlNode installationNode = xmlDocResult.SelectSingleNode("//installationContent");
                if (installationNode != null)
                {
                    // Rebuilt from PrimaryEvaluateInfoList, which must be non-null whenever this
                    // node exists. Each entry becomes a levelString row with xh, a zero-padded
                    // jgzh and six seq columns.
                    installationNode.InnerXml = string.Empty;
                    int indexValue = 1;
                    foreach (var installPtimery in currentBindInfo.PrimaryEvaluateInfoList)
                    {
                        XmlNode dataRowNode = xmlDocResult.CreateElement("levelString");
                        XmlHelper.WriteAttribute(xmlDocResult, indexValue.ToString(), dataRowNode, "xh");
                        XmlHelper.WriteAttribute(xmlDocResult, indexValue.ToString().PadLeft(3, '0'), dataRowNode, "jgzh");
                        indexValue++;

                        XmlNode columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "titleNum", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "installationContent_titleNum", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        // The columns map titleNum to TitleNum, contentValue to Content, psys to
                        // PSYS, psbz to PSBZ, fileName to FileNodeNew and pgff to PSFF. Only
                        // contentValue has itme set to "name".
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.TitleNum);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "contentValue", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "installationContent_contentValue", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.Content);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "psys", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "installationContent_psys", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.PSYS);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "psbz", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "installationContent_psbz", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.PSBZ);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "fileName", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "installationContent_fileName", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.FileNodeNew);
                        dataRowNode.AppendChild(columnDataNode);


                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "pgff", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "installationContent_pgff", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.PSFF);
                        dataRowNode.AppendChild(columnDataNode);
                        installationNode.AppendChild(dataRowNode);
                    }
                }

                //收集挂靠中swb数据存入Xml
                installationNode = xmlDocResult.SelectSingleNode("//swbInstallationContent");
                if (installationNode != null)
                {
                    // Same layout as installationContent, but sourced from
                    // SwbPrimaryEvaluateInfoList, with ids prefixed swbInstallationContent.
                    installationNode.InnerXml = string.Empty;
                    int indexValue = 1;
                    foreach (var installPtimery in currentBindInfo.SwbPrimaryEvaluateInfoList)
                    {
                        XmlNode dataRowNode = xmlDocResult.CreateElement("levelString");
                        XmlHelper.WriteAttribute(xmlDocResult, indexValue.ToString(), dataRowNode, "xh");
                        XmlHelper.WriteAttribute(xmlDocResult, indexValue.ToString().PadLeft(3, '0'), dataRowNode, "jgzh");
                        indexValue++;

                        XmlNode columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "titleNum", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "swbInstallationContent_titleNum", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.TitleNum);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "contentValue", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "swbInstallationContent_contentValue", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.Content);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "psys", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "swbInstallationContent_psys", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.PSYS);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "psbz", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "swbInstallationContent_psbz", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.PSBZ);
                        dataRowNode.AppendChild(columnDataNode);

                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "fileName", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "swbInstallationContent_fileName", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.FileNodeNew);
                        dataRowNode.AppendChild(columnDataNode);


                        columnDataNode = xmlDocResult.CreateElement("seq");
                        XmlHelper.WriteAttribute(xmlDocResult, "pgff", columnDataNode, "lh");
                        XmlHelper.WriteAttribute(xmlDocResult, "swbInstallationContent_pgff", columnDataNode, "id");
                        XmlHelper.WriteAttribute(xmlDocResult, "name_inxml", columnDataNode, "itme");
                        XmlHelper.WriteNodeValue(columnDataNode, installPtimery.PSFF);
                        dataRowNode.AppendChild(columnDataNode);
                        installationNode.AppendChild(dataRowNode);
                    }
                }

                //收集‘技术评审信息info（商务标）’存入
                var curretnHybasm = currentBindInfo.ProjectInfoList.Where(a => a.WordFieldName == "#PRO_HYBAS").Select(x => x.Value).FirstOrDefault();
                installationNode = xmlDocResult.SelectSingleNode("//swbTechReviewArticles");
                if (installationNode != null)
                {
                    installationNode.InnerXml = string.Empty;
                    // The #PRO_HYBAS value picks the article group. The first literal selects
                    // "lowScore", the second "highScore", and any other value, including a missing
                    // field, "otherScore".
                    string swbGroup = curretnHybasm == "水利水电行业" ? "lowScore" : curretnHybasm == "房屋建筑行业" ? "highScore" : "otherScore";
                    // These rows carry the score columns (withScore true).
                    AppendReviewArticles(xmlDocResult, installationNode, currentBindInfo.TechArticlesListSwb.Where(x => x.Group == swbGroup), "swbTechReviewArticles", true);
                }

                //收集‘技术评审信息info（技术标）’存入
                var currentContractMode = currentBindInfo.ProjectInfoList.Where(a => a.WordFieldName == "#PRO_CONTRACT_MODE").Select(x => x.Value).FirstOrDefault();
                installationNode = xmlDocResult.SelectSingleNode("//techReviewArticles");
                if (installationNode != null)
                {
                    installationNode.InnerXml = string.Empty;
                    // The same three-way choice maps to "contentValue", "psbz" or "pgff". The
                    // override below switches it to "designContent" only when the third literal
                    // occurs together with the contract-mode literal.
                    string techGroup = curretnHybasm == "水利水电行业" ? "contentValue" : curretnHybasm == "房屋建筑行业" ? "psbz" : "pgff";
                    if (curretnHybasm == "交通运输行业" && currentContractMode == "设计施工总承包")
                    {
                        techGroup = "designContent";
                    }
                    AppendReviewArticles(xmlDocResult, installationNode, currentBindInfo.TechArticlesList.Where(x => x.Group == techGroup), "techReviewArticles", true);
                }

                //收集‘技术评审评分标准’存入
                installationNode = xmlDocResult.SelectSingleNode("//techReviewArticlesPsys");
                if (installationNode != null)
                {
                    installationNode.InnerXml = string.Empty;
                    // The choice here is "titleNum", "psys" or "fileName". In the same combined
                    // case it is overridden to "designPsys".
                    string psysGroup = curretnHybasm == "水利水电行业" ? "titleNum" : curretnHybasm == "房屋建筑行业" ? "psys" : "fileName";
                    if (curretnHybasm == "交通运输行业" && currentContractMode == "设计施工总承包")
                    {
                        psysGroup = "designPsys";
                    }
                    // withScore is false, so these rows stop after the five base columns.
                    AppendReviewArticles(xmlDocResult, installationNode, currentBindInfo.TechArticlesList.Where(x => x.Group == psysGroup), "techReviewArticlesPsys", false);
                }

                // Taken from the in-memory document just before it is saved, so the returned
                // string and the file hold the same content.
                xmlresult = xmlDocResult.InnerXml;
                xmlDocResult.Save(destPath);
            }
            return xmlresult;
        }

        /// <summary>
        /// Appends one levelString row per article in enumeration order, numbering xh from 1 on
        /// each call and setting jgzh to the zero-padded index. Five base seq columns map titleNum,
        /// contentValue, psys, psbz and fileName to TitleNum, Name, PSYS, PsysMinScore and
        /// PsysMaxScore. withScore adds pgff, lowScore and highScore from Title, ScoreLow and
        /// ScoreHeight. Each id is nodeName plus "_" plus the lh value, e.g.
        /// techReviewArticles_psys.
        /// </summary>
        static void AppendReviewArticles(XmlDocument xmlDocResult, XmlNode parentNode, IEnumerable<TechReviewArticles> articles, string nodeName, bool withScore)
        {
            int indexValue = 1;
            foreach (var article in articles)
            {
                XmlNode dataRowNode = xmlDocResult.CreateElement("levelString");
                XmlHelper.WriteAttribute(xmlDocResult, indexValue.ToString(), dataRowNode, "xh");
                XmlHelper.WriteAttribute(xmlDocResult, indexValue.ToString().PadLeft(3, '0'), dataRowNode, "jgzh");
                indexValue++;

                AppendSeqNode(xmlDocResult, dataRowNode, "titleNum", nodeName + "_titleNum", "name_inxml", article.TitleNum);
                AppendSeqNode(xmlDocResult, dataRowNode, "contentValue", nodeName + "_contentValue", "name", article.Name);
                AppendSeqNode(xmlDocResult, dataRowNode, "psys", nodeName + "_psys", "name_inxml", article.PSYS);
                AppendSeqNode(xmlDocResult, dataRowNode, "psbz", nodeName + "_psbz", "psysMinScore", article.PsysMinScore);
                AppendSeqNode(xmlDocResult, dataRowNode, "fileName", nodeName + "_fileName", "psysMaxScore", article.PsysMaxScore);
                if (withScore)
                {
                    AppendSeqNode(xmlDocResult, dataRowNode, "pgff", nodeName + "_pgff", "title", article.Title);
                    AppendSeqNode(xmlDocResult, dataRowNode, "lowScore", nodeName + "_lowScore", "scoreLow", article.ScoreLow);
                    AppendSeqNode(xmlDocResult, dataRowNode, "highScore", nodeName + "_highScore", "scoreHeight", article.ScoreHeight);
                }
                parentNode.AppendChild(dataRowNode);
            }
        }

        /// <summary>
        /// Creates an unattached seq element with lh, id and itme attributes and no text. Callers
        /// use it directly when the value is set conditionally, as with the bid-summary dates.
        /// </summary>
        static XmlNode CreateSeqNode(XmlDocument xmlDoc, string lh, string id, string itme)
        {
            XmlNode seqNode = xmlDoc.CreateElement("seq");
            XmlHelper.WriteAttribute(xmlDoc, lh, seqNode, "lh");
            XmlHelper.WriteAttribute(xmlDoc, id, seqNode, "id");
            XmlHelper.WriteAttribute(xmlDoc, itme, seqNode, "itme");
            return seqNode;
        }

        /// <summary>
        /// Builds a seq through CreateSeqNode, writes value as its text and appends it, so columns
        /// appear in call order.
        /// </summary>
        static void AppendSeqNode(XmlDocument xmlDoc, XmlNode rowNode, string lh, string id, string itme, string value)
        {
            XmlNode seqNode = CreateSeqNode(xmlDoc, lh, id, itme);
            XmlHelper.WriteNodeValue(seqNode, value);
            rowNode.AppendChild(seqNode);
        }

        /// <summary>
        /// Value of the first ProjectInfoList entry whose WordFieldName matches, or null when none
        /// does; with duplicates, the earliest entry wins.
        /// </summary>
        static string GetProjectValue(BidderFileInfo projectInfo, string wordFieldName)
        {
            return projectInfo.ProjectInfoList.Where(x => x.WordFieldName == wordFieldName).Select(x => x.Value).FirstOrDefault();
        }

        /// <summary>
        /// Copies ZzOr.xml from templateXmlPath into the project's resource folder, overwriting the
        /// previous copy. Each attach element under attachmentGroup/addElement that has a GroupName
        /// is filled with the value of the first project field whose Name, not WordFieldName,
        /// equals it. Attach elements without GroupName keep their template text, and the result is
        /// saved in place.
        /// </summary>
        static void LinGenerateXml(BidderFileInfo currentProjectInfo, string templateXmlPath)
        {
            var currentSaveProject = System.AppDomain.CurrentDomain.BaseDirectory + @"..\FileVerification.Resource\" + currentProjectInfo.ProjectID + "\\ZzOr.xml";
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(currentSaveProject));
            System.IO.File.Copy(templateXmlPath + "\\ZzOr.xml", currentSaveProject, true);
            XmlDocument xmlDocResultNowTwo = new XmlDocument();
            xmlDocResultNowTwo.Load(currentSaveProject);
            foreach (XmlNode findAttach in xmlDocResultNowTwo.SelectNodes("//attachmentGroup/addElement/attach"))
            {
                var currentCodeAttr = findAttach.Attributes["GroupName"];
                if (currentCodeAttr != null)
                {
                    XmlHelper.WriteNodeValue(findAttach, currentProjectInfo.ProjectInfoList.Where(x => x.Name == currentCodeAttr.Value).Select(x => x.Value).FirstOrDefault());
                }
            }
            xmlDocResultNowTwo.Save(currentSaveProject);
        }

        /// <summary>
        /// Counterpart of GenerateFile for the bid file. It runs without the lock, writes no
        /// appResolver, and creates no companion or ZzOr files. It may add an entry to
        /// currentProjectInfo.ProjectInfoList, and the caller keeps that change. Returns true after
        /// the save; on any exception it returns false with the message in errorMsg.
        /// </summary>
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            bool result = false;
            errorMsg = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(destPath);
                XmlElement rootElement = xmlDoc.DocumentElement;

                string ceateName = "";
                Assembly ass = Assembly.GetEntryAssembly();
                if (ass != null)
                {
                    object[] att = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (att != null && att.Length > 0)
                    {
                        ceateName = ((AssemblyCompanyAttribute)att[0]).Company;
                    }
                }
                // Same root stamping as GenerateFile; without a root element rootElement is null,
                // this line throws, and the catch returns false.
                rootElement.SetAttribute("ceateName", ceateName);
                rootElement.SetAttribute("cpu", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                rootElement.SetAttribute("nic_address", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                rootElement.SetAttribute("disk_id", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                rootElement.SetAttribute("createTime", DateTime.Now.ToString("yyyy-MM"));

                //不接受联合体投标时，联合体字段置为“否”
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    // When consortium bids are not accepted, the field is forced to the literal on
                    // ProjectInfoList itself. A ValidateInfo named #PRO_CONSORTIUM must exist, or
                    // consortiumValid is null and the run fails through the catch. An existing
                    // entry with that rule's Id is overwritten; otherwise a new one is added, and
                    // the loop below writes it like any other field.
                    ProjectNumberInfo info = new ProjectNumberInfo();
                    info.Name = "#PRO_CONSORTIUM";
                    var consortiumValid = validInfoList.FirstOrDefault(v => v.Name == info.Name);
                    var existInfo = currentProjectInfo.ProjectInfoList.Where(a => a.Id == consortiumValid.Id).FirstOrDefault();
                    if (existInfo == null)
                    {
                        info.Id = consortiumValid.Id;
                        info.Value = "否";
                        currentProjectInfo.ProjectInfoList.Add(info);
                    }
                    else
                    {
                        existInfo.Value = "否";
                    }
                }

                //生成项目基本信息节点
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    var valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    if (valid == null || valid.IsEvaluate == "true")
                    {
                        continue;
                    }
                    string nodePath = valid.XmlNodePath;
                    if (string.IsNullOrEmpty(nodePath))
                    {
                        continue;
                    }
                    // SelectSingleNode is used directly; a path that matches nothing skips the
                    // field instead of creating nodes.
                    XmlNode nodeArticles = xmlDoc.SelectSingleNode(nodePath);
                    if (nodeArticles == null)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(valid.LinkID) && baseInfo.IsHide && (valid.Type != "checkbox" || valid.XmlSaveType == "depend"))
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(baseInfo.Value))
                    {
                        XmlHelper.WriteNodeValue(nodeArticles, baseInfo.Value);
                        continue;
                    }
                    // Same formatting as GenerateFile: exactly "date" gives yyyy-MM-dd, other date
                    // types give yyyy-MM, and an unparsable value throws into the catch.
                    string nodeValue;
                    if (valid.Type.Contains("date"))
                    {
                        nodeValue = Convert.ToDateTime(baseInfo.Value).ToString(valid.Type == "date" ? "yyyy-MM-dd" : "yyyy-MM");
                    }
                    else
                    {
                        nodeValue = baseInfo.Value;
                    }
                    XmlHelper.WriteNodeValue(nodeArticles, nodeValue);
                }

                //生成表格数据
                string currentIndexID = ""; //判断成组数据相同
                string lastOrId = ""; //成组ByCode的Id
                // Table numbering state, fresh for each call, with the same meaning and rules as
                // in GenerateFile.
                int orRowIndex = 1;
                List<string> listNode = new List<string>();
                int rowSeq = 0;
                string orCode = "";
                foreach (var tableInfo in currentProjectInfo.ProjectTableList)
                {
                    var xTable = xElementConfig.Elements("TableInfo").Elements("table").FirstOrDefault(t => t.Attribute("id") != null && t.Attribute("id").Value == tableInfo.Id);
                    if (xTable == null || xTable.Attribute("tag") == null || string.IsNullOrEmpty(xTable.Attribute("tag").Value))
                    {
                        continue;
                    }
                    string tablenodePath = xTable.Attribute("tag").Value;
                    XmlNode tableNodeArticles = xmlDoc.SelectSingleNode(tablenodePath);
                    if (tableNodeArticles == null)
                    {
                        tableNodeArticles = xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement(tableInfo.Name));
                    }
                    // As in GenerateFile, a shared tag path is cleared once and then accumulates
                    // rows from every table mapped to it.
                    if (!listNode.Contains(tablenodePath))
                    {
                        tableNodeArticles.InnerXml = "";
                        listNode.Add(tablenodePath);
                    }
                    //每次成组下标重置
                    if (!tableInfo.IsOr || orCode != tableInfo.Code)
                    {
                        orRowIndex = 1;
                    }
                    orCode = tableInfo.Code;
                    // orCode is already updated, so a table with no rows still decides whether the
                    // next grouped table continues numbering.
                    if (tableInfo.TabRows == null)
                    {
                        continue;
                    }
                    foreach (var tabRow in tableInfo.TabRows)
                    {
                        // Same requirement as in GenerateFile: validTableList needs an entry for
                        // this table, or the next line throws.
                        var validTable = validTableList.FirstOrDefault(t => t.Id == tableInfo.Id);
                        XmlNode dataRowNode = xmlDoc.CreateElement(validTable.XmlRowName);
                        XmlHelper.WriteAttribute(xmlDoc, orRowIndex.ToString(), dataRowNode, "xh");
                        XmlHelper.WriteAttribute(xmlDoc, CheckAndGenerateUtil.GetJGCode(orRowIndex), dataRowNode, "jgzh");
                        if (tabRow.TabRows != null)
                        {
                            int rowindex = 1;
                            foreach (var columnInfo in tabRow.TabRows)
                            {
                                var validValue = validInfoList.FirstOrDefault(t => t.Id == columnInfo.Key);
                                // One combined check drops cells with no rule, a hidden rule or no
                                // element name.
                                if (validValue == null || validValue.IsHide || string.IsNullOrEmpty(validValue.XmlNodePath))
                                {
                                    continue;
                                }
                                XmlNode columnNode = xmlDoc.CreateElement(validValue.XmlNodePath);
                                // False for a null cell or empty text; it gates both the checkbox
                                // test and the ordinary value branches.
                                bool hasValue = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value);
                                DateTime datTime;
                                if (validValue.TypeInword == "checkbox")
                                {
                                    bool isSelect = hasValue && columnInfo.Value.Value.ToLower() == "true";
                                    XmlHelper.WriteNodeValue(columnNode, isSelect ? "是" : "否");
                                }
                                else if (tableInfo.IsOr && validValue.Identity == "true")//是否成组时配成字段赋值
                                {
                                    XmlHelper.WriteNodeValue(columnNode, orRowIndex.ToString());
                                }
                                else if (hasValue)
                                {
                                    if (validValue.Type == "date" && DateTime.TryParse(columnInfo.Value.Value, out datTime))
                                    {
                                        XmlHelper.WriteNodeValue(columnNode, datTime.ToString("yyyy-MM-dd"));
                                    }
                                    else if (validValue.Type == "dateMonth" && DateTime.TryParse(columnInfo.Value.Value, out datTime))
                                    {
                                        // A non-empty OutputFormat replaces the year-month
                                        // pattern; for example "yyyy/MM" writes year and month
                                        // separated by a slash.
                                        string monthFormat = string.IsNullOrEmpty(validValue.OutputFormat) ? "yyyy年MM月" : validValue.OutputFormat;
                                        XmlHelper.WriteNodeValue(columnNode, datTime.ToString(monthFormat));
                                    }
                                    else if (validValue.Type == "dateMonths" && DateTime.TryParse(columnInfo.Value.Value, out datTime))
                                    {
                                        XmlHelper.WriteNodeValue(columnNode, datTime.ToString("yyyy-MM"));
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                    }
                                }
                                else if (validValue.Type == "money" || (validValue.InputValid ?? "").Contains("number"))
                                {
                                    //数值列为空时按输出格式补默认值
                                    if (validValue.OutputFormat == "zeroDefault")
                                    {
                                        // An empty cell of type money, or whose InputValid
                                        // contains "number", gets "0" only when OutputFormat is
                                        // "zeroDefault"; otherwise it stays without text.
                                        // OutputFormat is thus a date pattern for dateMonth cells
                                        // but a flag for numeric ones.
                                        XmlHelper.WriteNodeValue(columnNode, "0");
                                    }
                                }

                                XmlHelper.WriteAttribute(xmlDoc, rowindex.ToString(), columnNode, "lh");
                                XmlHelper.WriteAttribute(xmlDoc, CheckAndGenerateUtil.GetColumnCode(validTable.Code, rowindex), columnNode, "id");
                                if (columnInfo.Value != null)
                                {
                                    XmlHelper.WriteAttribute(xmlDoc, columnInfo.Value.Name, columnNode, validTable.AttributeNameInXml);
                                }
                                dataRowNode.AppendChild(columnNode);
                                rowindex++;
                            }
                            // The trailing seq column follows the same rowSeq rules as in
                            // GenerateFile.
                            if (validTable.IsOr == "true")
                            {
                                if (lastOrId != validTable.PId)
                                {
                                    rowSeq = 0;
                                }
                                lastOrId = validTable.PId;
                                if (currentIndexID != validTable.Id)
                                {
                                    rowSeq++;
                                }
                                currentIndexID = validTable.Id;
                                XmlNode seqNode = xmlDoc.CreateElement("seq");
                                XmlHelper.WriteNodeValue(seqNode, rowSeq.ToString());
                                XmlHelper.WriteAttribute(xmlDoc, rowindex.ToString(), seqNode, "lh");
                                XmlHelper.WriteAttribute(xmlDoc, CheckAndGenerateUtil.GetColumnCode(validTable.Code, rowindex), seqNode, "id");
                                XmlHelper.WriteAttribute(xmlDoc, "seq", seqNode, validTable.AttributeNameInXml);
                                dataRowNode.AppendChild(seqNode);
                            }
                        }
                        tableNodeArticles.AppendChild(dataRowNode);
                        // Advances for each row, including rows without cells.
                        orRowIndex++;
                    }
                }

                //投标基本信息汇总行
                XmlNode bidInfoNode = xmlDoc.SelectSingleNode("//bidBaseInfo");
                // The node is emptied and given exactly one levelString row (xh 1) with twelve seq
                // columns. Their lh runs from 1 to 12 in the order written, and each id is the
                // field name the value was read from.
                if (bidInfoNode != null)
                {
                    bidInfoNode.InnerXml = string.Empty;
                    int rowIndex = 1;
                    XmlNode rowNode = xmlDoc.CreateElement("levelString");
                    XmlHelper.WriteAttribute(xmlDoc, rowIndex.ToString(), rowNode, "xh");
                    XmlHelper.WriteAttribute(xmlDoc, CheckAndGenerateUtil.GetJGCode(rowIndex), rowNode, "jgzh");

                    int columnIndex = 1;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_NAME", "proName", GetProjectValue(currentProjectInfo, "#PRO_NAME"));
                    columnIndex++;

                    // The date is parsed with DateTime.Parse and reformatted to yyyy-MM-dd. An
                    // empty or missing value leaves the column without text, while an unparsable
                    // one throws and fails the run.
                    XmlNode bidDateNode = CreateSeqNode(xmlDoc, columnIndex.ToString(), "#PRO_BID_DATE", "bidDate");
                    string bidDate = GetProjectValue(currentProjectInfo, "#PRO_BID_DATE");
                    if (!string.IsNullOrEmpty(bidDate))
                    {
                        XmlHelper.WriteNodeValue(bidDateNode, DateTime.Parse(bidDate).ToString("yyyy-MM-dd"));
                    }
                    rowNode.AppendChild(bidDateNode);
                    columnIndex++;

                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_NUMBER", "proNumber", GetProjectValue(currentProjectInfo, "#PRO_NUMBER"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_TENDERER", "tenderer", GetProjectValue(currentProjectInfo, "#PRO_TENDERER"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_AGENCY", "agency", GetProjectValue(currentProjectInfo, "#PRO_AGENCY"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_BID_MODE", "presentingWay", GetProjectValue(currentProjectInfo, "#PRO_BID_MODE"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_BID_PRICE", "bidPrice", GetProjectValue(currentProjectInfo, "#PRO_BID_PRICE"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_DURATION", "duration", GetProjectValue(currentProjectInfo, "#PRO_DURATION"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_QUALITY", "quality", GetProjectValue(currentProjectInfo, "#PRO_QUALITY"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_MANAGER", "manager", GetProjectValue(currentProjectInfo, "#PRO_MANAGER"));
                    columnIndex++;
                    AppendSeqNode(xmlDoc, rowNode, columnIndex.ToString(), "#PRO_BIDDER", "bidder", GetProjectValue(currentProjectInfo, "#PRO_BIDDER"));
                    columnIndex++;

                    // Same date handling for #PRO_VALID_DATE, which becomes the twelfth column.
                    XmlNode validDateNode = CreateSeqNode(xmlDoc, columnIndex.ToString(), "#PRO_VALID_DATE", "validDate");
                    string validDate = GetProjectValue(currentProjectInfo, "#PRO_VALID_DATE");
                    if (!string.IsNullOrEmpty(validDate))
                    {
                        XmlHelper.WriteNodeValue(validDateNode, DateTime.Parse(validDate).ToString("yyyy-MM-dd"));
                    }
                    rowNode.AppendChild(validDateNode);
                    bidInfoNode.AppendChild(rowNode);
                }

                //投标方式写入独立投标相关节点
                string bidMode = GetProjectValue(currentProjectInfo, "#PRO_BID_MODE");
                // Each fs_independent node gets the #PRO_BID_MODE value in its
                // con_fs_independentAct child. When that child is missing, the value goes into a
                // new seq column appended to the node.
                foreach (XmlNode findAllNode in xmlDoc.SelectNodes("//fs_independent"))
                {
                    XmlNode findEachAct = findAllNode.SelectSingleNode("con_fs_independentAct");
                    if (findEachAct != null)
                    {
                        XmlHelper.WriteNodeValue(findEachAct, bidMode);
                    }
                    else
                    {
                        XmlNode dataRowNode = CreateSeqNode(xmlDoc, "psbz", "fs_independent_con_fs_independentAct", "presentingWay");
                        XmlHelper.WriteNodeValue(dataRowNode, bidMode);
                        findAllNode.AppendChild(dataRowNode);
                    }
                }

                // Same pattern for independently_hold, using the levelStringGh child or a new seq
                // with its own lh and id.
                foreach (XmlNode findAllNode in xmlDoc.SelectNodes("//independently_hold"))
                {
                    XmlNode findEach = findAllNode.SelectSingleNode("levelStringGh");
                    if (findEach != null)
                    {
                        XmlHelper.WriteNodeValue(findEach, bidMode);
                    }
                    else
                    {
                        XmlNode dataRowNode = CreateSeqNode(xmlDoc, "lowScore", "independently_hold_validity", "presentingWay");
                        XmlHelper.WriteNodeValue(dataRowNode, bidMode);
                        findAllNode.AppendChild(dataRowNode);
                    }
                }

                //生成附件列表数据
                XmlNode attachmentNode = xmlDoc.SelectSingleNode("//tenderAttachmentFile");
                // Same rules as the bidAttachmentFile list in GenerateFile, written through
                // AppendSeqNode with ids prefixed tenderAttachmentFile.
                if (attachmentNode != null)
                {
                    attachmentNode.InnerXml = string.Empty;
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int indexValue = 1;
                        foreach (var attachData in currentProjectInfo.AttachmentFileInfoList.Where(a => a.FileType == AttachmentType.自定义))
                        {
                            XmlNode attachNodeIndex = xmlDoc.CreateElement("levelString");
                            XmlHelper.WriteAttribute(xmlDoc, indexValue.ToString(), attachNodeIndex, "xh");
                            XmlHelper.WriteAttribute(xmlDoc, indexValue.ToString().PadLeft(3, '0'), attachNodeIndex, "jgzh");

                            AppendSeqNode(xmlDoc, attachNodeIndex, "seq", "tenderAttachmentFile_levelString", "name_inxml", indexValue.ToString());
                            indexValue++;
                            AppendSeqNode(xmlDoc, attachNodeIndex, "fileName", "tenderAttachmentFile_fileName", "name", attachData.FileName);
                            AppendSeqNode(xmlDoc, attachNodeIndex, "filePath", "tenderAttachmentFile_filePath", "name", "/");
                            attachmentNode.AppendChild(attachNodeIndex);
                        }
                    }
                }
                // Saving is the last step, so a failure anywhere before it leaves the file at
                // destPath as it was loaded.
                xmlDoc.Save(destPath);
                result = true;
            }
            catch (Exception ex)
            {
                // errorMsg gets only the message, while the log receives the full exception.
                errorMsg = ex.Message;
                LogHelper.WriteLog("生成投标xml文件" + ex);
                return false;
            }
            return result;
        }
    }
}
