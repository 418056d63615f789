/*
 * Fills an existing XML file at destPath from the current project's field values, table rows and
 * attachments, then saves it in place. Under one static lock it loads the document and stamps root
 * attributes: bidder code, the entry assembly's company text, hardware ids and the creation time.
 * It then writes scalar fields to XPath nodes chosen through validInfoList and rebuilds each
 * configured table section row by row, numbering rows and columns. Contact, qualification,
 * account, payment and attachment sections come next, followed by the save and GenerateKaBiaoJiLu.
 * Any exception is logged and turns into a false result, with the message in errorMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.Sl
{
    public partial class DataGenerateService_Glyh : IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance shares it: concurrent calls run one at a time through the
        /// whole load, edit and save of the file.
        /// </summary>
        private static object obj = new object();

        // Table codes and XML targets read by GenerateFile; no other file names their values,
        // so each holds its own name.
        private const string tenderingConstact = "tenderingConstact";
        /// <summary>
        /// Target paired with tenderingConstact: the source code goes to GetZzContent and this name
        /// goes to SetXmlContent.
        /// </summary>
        private const string tenderingConstactZZID = "tenderingConstactZZID";
        private const string signatoryQualificatio = "signatoryQualificatio";
        /// <summary>
        /// Target paired with signatoryQualificatio, used the same way as the contact pair.
        /// </summary>
        private const string signatoryQualificatioZZID = "signatoryQualificatioZZID";
        private const string queryPaymentMethod = "queryPaymentMethod";

        /// <summary>
        /// Returns true only after both the save and GenerateKaBiaoJiLu finish. It returns false if
        /// the document has no root or if any step throws. errorMsg stays empty on success and on
        /// the no-root path. validTableList is read for every row of a matched table that has
        /// TabRows.
        /// </summary>
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false until the final step, so any early return reports failure without
            // saving.
            var result = false;
            errorMsg = string.Empty;
            try
            {
                lock (obj)
                {
                    //加载xml文件
                    var xmlDoc = new XmlDocument();
                    // Load throws on a missing or malformed file; the catch below turns that into
                    // false plus the exception message.
                    xmlDoc.Load(destPath); //匹配子节点根级节点
                    var xmlDocumentElement = xmlDoc.DocumentElement;
                    // A document with no root element ends the call here with false, an empty
                    // errorMsg and nothing written.
                    if (xmlDocumentElement == null)
                    {
                        return result;
                    }
                    // Missing config attributes become empty strings; the bidder code is written
                    // only when non-empty.
                    var bidderCode = xElementConfig.Attribute(View.Constants.Glyh.XmlNodeName)?.Value ?? "";
                    var bidderName = xElementConfig.Attribute(View.Constants.Glyh.XmlNodeName2)?.Value ?? "";
                    var versionSting = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    var EcontractVersionSting = "";
                    // The company text of the entry assembly's AssemblyCompanyAttribute is what
                    // gets stored as the version attribute; with no such attribute it stays empty.
                    Assembly asm = Assembly.GetEntryAssembly();
                    if (asm != null)
                    {
                        object[] atts = asm.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                        if (atts.Length > 0)
                        {
                            AssemblyCompanyAttribute asmCompany = (AssemblyCompanyAttribute)atts[0];
                            EcontractVersionSting = asmCompany.Company;
                        }
                    }
                    //判断赋值属性为字段名
                    if (!string.IsNullOrEmpty(bidderCode))
                    {
                        xmlDocumentElement.SetAttribute(View.Constants.Glyh.XmlBidderCode, bidderCode);
                    }
                    // Unlike the bidder code, this attribute is set even when the value is empty.
                    xmlDocumentElement.SetAttribute(View.Constants.Glyh.XmlVersionNo, EcontractVersionSting);
                    // Hardware ids go through FormartXmlSpecString before they become attribute
                    // values.
                    xmlDocumentElement.SetAttribute(View.Constants.Glyh.XmlCPUId, FileVerification.Common.XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xmlDocumentElement.SetAttribute(View.Constants.Glyh.XmlNetId, FileVerification.Common.XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xmlDocumentElement.SetAttribute(View.Constants.Glyh.XmlDiskId, FileVerification.Common.XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    xmlDocumentElement.SetAttribute(View.Constants.Glyh.XmlCreateTime, DateTime.Now.ToString(View.Constants.YYYYMMDDHHMMSS));
                    // Scalar pass: each project field is matched by Code to its first
                    // ValidateInfo, which supplies the target XPath and the value type.
                    foreach (var item in currentProjectInfo.ProjectInfoList)
                    {
                        var info = validInfoList.FirstOrDefault(m => m.Code == item.Code);
                        // Fields with no config entry, or marked for evaluation with the TRUE
                        // constant, are never written here.
                        if (info == null || info.IsEvaluate == View.Constants.TRUE)
                        {
                            continue;
                        }
                        var xmlPath = info.XmlNodePath;
                        if (string.IsNullOrEmpty(xmlPath))
                        {
                            continue;
                        }
                        // MakeXPath resolves the configured path in xmlDoc; a null result skips
                        // the field.
                        var node = FileVerification.Common.XmlHelper.MakeXPath(xmlDoc, null, xmlPath);
                        if (node == null)
                        {
                            continue;
                        }
                        //页面端为隐藏控件，但设定为应标
                        if (!string.IsNullOrEmpty(info.LinkID) && item.IsHide && (info.Type != View.Constants.XIAOYANLIE || info.XmlSaveType == View.Constants.TABCOLSAVE))
                        {
                            continue;
                        }
                        // Empty values are written as they are before any date handling, so
                        // Convert.ToDateTime never sees an empty string.
                        if (String.IsNullOrEmpty(item.Value))
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(node, item.Value);
                        }
                        else if (info.Type.Contains(View.Constants.DATETIMEHOUR))
                        {
                            if (info.Type == View.Constants.DATETIMEHOUR)
                            {
                                FileVerification.Common.XmlHelper.WriteNodeValue(node, Convert.ToDateTime(item.Value).ToString(View.Constants.HHMMSS));
                            }
                            else
                            {
                                FileVerification.Common.XmlHelper.WriteNodeValue(node, Convert.ToDateTime(item.Value).ToString(View.Constants.YYYYMMDDHHMMSS));
                            }
                        }
                        else
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(node, item.Value);
                        }
                    }

                    // State carried across tables: index, currentProjectId and preProjectId number
                    // the extra child-id element; clearInnerXmlLists records containers already
                    // emptied; lastTableId numbers rows; lastTableCode detects a repeated IsOr
                    // table.
                    var index = 0;
                    var currentProjectId = "";
                    var preProjectId = "";
                    var count = 1;
                    List<string> clearInnerXmlLists = new List<string>();
                    var lastTableId = 1;
                    var lastTableCode = "";
                    foreach (var item in currentProjectInfo.ProjectTableList)
                    {
                        // Takes the first table/row config element whose node-path attribute
                        // equals the table code. Tables with no match or an empty XMLNAME are
                        // skipped entirely and add no rows.
                        var xmlTable = xElementConfig.Elements(View.Constants.Sl.table).Elements(View.Constants.Sl.row).FirstOrDefault(m => m.Attribute(View.Constants.Glyh.XmlNodePath) != null && m.Attribute(View.Constants.Glyh.XmlNodePath).Value == item.Code);
                        if (xmlTable != null && xmlTable.Attribute(View.Constants.XMLNAME) != null && !string.IsNullOrEmpty(xmlTable.Attribute(View.Constants.XMLNAME).Value))
                        {
                            //获取节点路径
                            var innerNodePath = xmlTable.Attribute(View.Constants.XMLNAME).Value;
                            // XMLNAME is used as an XPath. If it finds nothing, a new element
                            // named after the table is appended to the root.
                            var innerXmlNode = xmlDoc.SelectSingleNode(innerNodePath);
                            if (innerXmlNode == null)
                            {
                                innerXmlNode = xmlDocumentElement.AppendChild(xmlDoc.CreateElement(item.Name));
                            }
                            // A container is emptied only the first time its path appears, so
                            // rerunning on the same file does not duplicate rows. Later tables
                            // that share the path append after the first table's rows.
                            if (!clearInnerXmlLists.Contains(innerNodePath))
                            {
                                innerXmlNode.InnerXml = "";//清空子节点数据（防止重复生成数据）
                                clearInnerXmlLists.Add(innerNodePath);
                            }

                            // Row numbering restarts at 1 unless the table is IsOr and has the
                            // same code as the previous one. Example: two consecutive IsOr tables
                            // with the same code, holding 3 and 2 rows, get ids 1 to 5.
                            if (!item.IsOr || lastTableCode != item.Code)
                            {
                                lastTableId = 1;
                            }
                            lastTableCode = item.Code;

                            if (item.TabRows != null)
                            {
                                // Each outer row becomes one element named by tabData.XmlRowName,
                                // carrying the ID lastTableId and a code from GetJGCode.
                                foreach (var s in item.TabRows)
                                {
                                    // The table config is the first TableValidate with the same
                                    // code and is looked up again for every row.
                                    var tabData = validTableList.FirstOrDefault(m => m.Code == item.Code);
                                    var childNode = xmlDoc.CreateElement(tabData.XmlRowName);
                                    FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, lastTableId.ToString(), childNode, View.Constants.XMLID);
                                    var attN = CheckAndGenerateUtil.GetJGCode(lastTableId);
                                    FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, attN, childNode, View.Constants.XMLCODE);

                                    if (s.TabRows != null)
                                    {
                                        // columnId counts only the columns actually written,
                                        // starting at 1; a skipped column takes no id.
                                        var columnId = 1;
                                        foreach (var s2 in s.TabRows)
                                        {
                                            //获取列配置xml节点数据
                                            var xmlCol = validInfoList.FirstOrDefault(m => m.Name == s2.Key);
                                            if (xmlCol == null || xmlCol.IsHide)
                                            {
                                                continue;
                                            }
                                            //获取该列节点值
                                            var xmlColPath = xmlCol.XmlNodePath;
                                            if (string.IsNullOrEmpty(xmlColPath))
                                            {
                                                continue;
                                            }
                                            //创建节点
                                            var colLast = xmlDoc.CreateElement(xmlColPath);
                                            //判断列是否为校验列,设置节点特性
                                            if (xmlCol.TypeInword == View.Constants.XIAOYANLIE)
                                            {
                                                // A check column writes SUCCESS only when the value,
                                                // lower-cased, equals the TRUE constant; empty or
                                                // any other value writes ERROR.
                                                var boolVal = (s2.Value.Value != null && !string.IsNullOrEmpty(s2.Value.Value) && s2.Value.Value.ToLower() == View.Constants.TRUE);
                                                FileVerification.Common.XmlHelper.WriteNodeValue(colLast, boolVal ? View.Constants.SUCCESS : View.Constants.ERROR);
                                            }
                                            else if (item.IsOr && xmlCol.Identity == View.Constants.TRUE)
                                            {
                                                FileVerification.Common.XmlHelper.WriteNodeValue(colLast, lastTableId.ToString());
                                            }
                                            else if (s2.Value.Value != null && !string.IsNullOrEmpty(s2.Value.Value))
                                            {
                                                // The initial time value only serves as the out
                                                // target. When TryParse fails, the raw string is
                                                // written by the last branch. DATETIMEHOUR writes
                                                // HHMMSS, DATETIMEHOUR2 writes YYYYMMDD2 and
                                                // DATETIME writes YYYYMMDDHHMMSS.
                                                DateTime time = DateTime.Now;
                                                if (xmlCol.Type == View.Constants.DATETIMEHOUR && DateTime.TryParse(s2.Value.Value, out time))
                                                {
                                                    FileVerification.Common.XmlHelper.WriteNodeValue(colLast, time.ToString(View.Constants.HHMMSS));
                                                }
                                                else if (xmlCol.Type == View.Constants.DATETIMEHOUR2 && DateTime.TryParse(s2.Value.Value, out time))
                                                {
                                                    FileVerification.Common.XmlHelper.WriteNodeValue(colLast, time.ToString(View.Constants.YYYYMMDD2));
                                                }
                                                else if (xmlCol.Type == View.Constants.DATETIME && DateTime.TryParse(s2.Value.Value, out time))
                                                {
                                                    FileVerification.Common.XmlHelper.WriteNodeValue(colLast, time.ToString(View.Constants.YYYYMMDDHHMMSS));
                                                }
                                                else
                                                {
                                                    FileVerification.Common.XmlHelper.WriteNodeValue(colLast, s2.Value.Value);
                                                }

                                            }

                                            //设置xmlCode
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, columnId.ToString(), colLast, View.Constants.XMLChildID);
                                            // The column code comes from the table code and the
                                            // running column number, so codes follow written
                                            // columns only.
                                            var attCol = CheckAndGenerateUtil.GetColumnCode(tabData.Code, columnId);
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, attCol, colLast, View.Constants.XMLChildCode);
                                            // The cell's Name is stored under the attribute name
                                            // the table config gives in AttributeNameInXml.
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, s2.Value.Name, colLast, tabData.AttributeNameInXml);
                                            childNode.AppendChild(colLast);
                                            columnId++;
                                        }

                                        //设置子表ID特性
                                        if (tabData.IsOr == View.Constants.TRUE)
                                        {
                                            if (preProjectId != tabData.PId)
                                            {
                                                index = 0;
                                            }
                                            preProjectId = tabData.PId;
                                            //工程量清除表使用同个序号
                                            if (currentProjectId != tabData.Id)
                                            {
                                                index++;
                                            }
                                            currentProjectId = tabData.Id;
                                            var lastId = xmlDoc.CreateElement(View.Constants.XMLTabChildIdName);
                                            FileVerification.Common.XmlHelper.WriteNodeValue(lastId, index.ToString());
                                            // columnId is already one past the last written column
                                            // here, so this element takes the next id and code
                                            // after the real columns.
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, columnId.ToString(), lastId, View.Constants.XMLChildID);
                                            var attChild = CheckAndGenerateUtil.GetColumnCode(tabData.Code, columnId);
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, attChild, lastId, View.Constants.XMLChildCode);
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDoc, View.Constants.XMLAttributeData, lastId, tabData.AttributeNameInXml);
                                            childNode.AppendChild(lastId);
                                        }
                                    }
                                    // The row is appended even when it has no cells; it then
                                    // carries only its ID and code attributes.
                                    innerXmlNode.AppendChild(childNode);
                                    lastTableId++;
                                }
                            }
                            count++;
                        }
                    }

                    //投标联系人
                    var value = FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh.Env_Glyh.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, tenderingConstact, true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, tenderingConstactZZID, value);

                    //投标文件签署人资质
                    var value2 = FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh.Env_Glyh.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, signatoryQualificatio, false);
                    // Same flow for the signatory qualification, with false passed to
                    // GetZzContent.
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, signatoryQualificatioZZID, value2);

                    //账户相关
                    var userNo = AppDomain.CurrentDomain.BaseDirectory + @"Data\" + currentProjectInfo.ProjectID + @"\" + "pdf" + @"\管理系统评审客观分表.xml";

                    //现代账户
                    var xianDaiTemp = ExportSymmaryXmlByProj(currentProjectInfo, userNo, validInfoList, xElementConfig, templateXmlPath);
                    // An absolute XPath, so the value is written only if the document's root and
                    // child names match; otherwise it is dropped.
                    var otherNode = xmlDoc.SelectSingleNode("/投标承诺区/账户/现代账户");
                    if (otherNode != null)
                    {
                        FileVerification.Common.XmlHelper.WriteNodeValue(otherNode, xianDaiTemp);
                    }

                    // Takes the first project field with code queryPaymentMethod. "否" sets both
                    // fee nodes to "true"; "是" sets the CA fee to "false" and the electronic file
                    // fee to "true"; any other value, or none, leaves both untouched.
                    var paymentMethod = currentProjectInfo.ProjectInfoList.Where(m => m.Code == queryPaymentMethod).Select(m => m.Value).FirstOrDefault();
                    if (paymentMethod == "否")
                    {
                        var node1 = xmlDoc.SelectSingleNode("/投标承诺区/账户/中标供应商缴纳CA费");
                        if (node1 != null)
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(node1, "true");
                        }
                        node1 = xmlDoc.SelectSingleNode("/投标承诺区/账户/中标供应商缴纳电子文件费");
                        if (node1 != null)
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(node1, "true");
                        }
                    }
                    else if (paymentMethod == "是")
                    {
                        var node1 = xmlDoc.SelectSingleNode("/投标承诺区/账户/中标供应商缴纳CA费");
                        if (node1 != null)
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(node1, "false");
                        }
                        node1 = xmlDoc.SelectSingleNode("/投标承诺区/账户/中标供应商缴纳电子文件费");
                        if (node1 != null)
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(node1, "true");
                        }
                    }

                    //附件
                    var attachmentNode = xmlDoc.SelectSingleNode("/投标承诺区/附件");
                    // The attachment section is emptied on every run, even when the project has no
                    // attachments, and is then rebuilt.
                    if (attachmentNode != null)
                    {
                        attachmentNode.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            // tIndex numbers the kept files from 1. ID is the plain number and
                            // CODE is the number padded to three digits, so 7 becomes "007".
                            int tIndex = 1;
                            // Attachment types are compared through ToString, which leaves out
                            // entries of type 扩展证明.
                            foreach (var item in currentProjectInfo.AttachmentFileInfoList.Where(m => m.FileType.ToString() != AttachmentTabFrom.TabType.扩展证明.ToString()))
                            {
                                // Each file element gets three child elements, in order: sequence
                                // number, file name and a fixed type text, each with id, code and
                                // data-type attributes.
                                XmlNode itemNode = xmlDoc.CreateElement("文件");
                                XmlHelper.WriteAttribute(xmlDoc, tIndex.ToString(), itemNode, View.Constants.XMLID);
                                XmlHelper.WriteAttribute(xmlDoc, tIndex.ToString().PadLeft(3, '0'), itemNode, View.Constants.XMLCODE);
                                XmlNode itemNodeChild = xmlDoc.CreateElement(View.Constants.XMLTabChildIdName);
                                XmlHelper.WriteAttribute(xmlDoc, "文件序号", itemNodeChild, View.Constants.XMLChildID);
                                XmlHelper.WriteAttribute(xmlDoc, "attFileNO", itemNodeChild, View.Constants.XMLChildCode);
                                XmlHelper.WriteAttribute(xmlDoc, "int", itemNodeChild, View.Constants.XMLDataType);
                                XmlHelper.WriteNodeValue(itemNodeChild, tIndex.ToString());
                                itemNode.AppendChild(itemNodeChild);
                                // Incremented after the sequence child is written; the two later
                                // children do not read tIndex.
                                tIndex++;
                                itemNodeChild = xmlDoc.CreateElement(View.Constants.XMLTabChildIdName);
                                XmlHelper.WriteAttribute(xmlDoc, "文件名称", itemNodeChild, View.Constants.XMLChildID);
                                XmlHelper.WriteAttribute(xmlDoc, "attFileName", itemNodeChild, View.Constants.XMLChildCode);
                                XmlHelper.WriteAttribute(xmlDoc, "string", itemNodeChild, View.Constants.XMLDataType);
                                XmlHelper.WriteNodeValue(itemNodeChild, item.FileName);
                                itemNode.AppendChild(itemNodeChild);
                                itemNodeChild = xmlDoc.CreateElement(View.Constants.XMLTabChildIdName);
                                XmlHelper.WriteAttribute(xmlDoc, "文件类型", itemNodeChild, View.Constants.XMLChildID);
                                XmlHelper.WriteAttribute(xmlDoc, "attFileType", itemNodeChild, View.Constants.XMLChildCode);
                                XmlHelper.WriteAttribute(xmlDoc, "string", itemNodeChild, View.Constants.XMLDataType);
                                XmlHelper.WriteNodeValue(itemNodeChild, "二维码签名");
                                itemNode.AppendChild(itemNodeChild);
                                attachmentNode.AppendChild(itemNode);
                            }
                        }
                    }
                    // The save comes first, so the file on disk already holds all these edits when
                    // GenerateKaBiaoJiLu is given destPath.
                    xmlDoc.Save(destPath);
                    //保证jsonConfig中的保证金额xml与xml一致
                    GenerateKaBiaoJiLu(currentProjectInfo, destPath);
                    // Reached only when the save and the follow-up call both complete without
                    // throwing.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from loading, date conversion, lookups, saving or the follow-up call
                // all end here; the lock is released as the lock block exits.
                LogHelper.WriteLog("生成xml失败" + ex);
                errorMsg = ex.Message;
                return false;
            }
            return result;
        }
    }
}
