/*
 * Fills an existing XML file at destPath with the current project's data and saves it back to the
 * same path. While holding a lock, it loads the file and stamps tool and machine attributes on the
 * root. It may copy an OfferID from a side file, then writes each ProjectInfoList entry to a node
 * through the matching ValidateInfo's XmlNodePath. Table data is then handed to
 * CheckAndGenerateUtil.GenerateProjectTables, the qualifyPayment block is rebuilt from fixed
 * LinkIDs, and each qualifyJoint and qualifyJointSign element gets the consortium member name. The
 * bool result reports success, and errorMsg plus a log entry report failure.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.DataService.Areas.PelterixZgys
{
    /// <summary>
    /// 河南工程交易数据-资格预审文件
    /// </summary>
    public partial class DataGenerateService_PelterixZgys : IDataGenerateService
    {
        /// <summary>
        /// Returns true only when the file loads, has a document element and is saved. A file with
        /// no root element returns false with errorMsg left empty, and any exception returns false
        /// with its message in errorMsg. currentProjectInfo.ProjectInfoList can change as a side
        /// effect, because a "ZC" company entry may be added or updated before values are written.
        /// validInfoList supplies the XPath, type and evaluation rules for each entry Id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            bool flag = false;
            errorMsg = "";
            try
            {
                // The whole load, edit and save sequence runs while holding lockObject. Two calls
                // through this lock therefore cannot interleave between one call's load and its
                // save and overwrite each other's edits.
                lock (lockObject)
                {
                    XmlDocument doc = new XmlDocument();
                    // The target file must already exist and be well-formed XML; a missing or
                    // malformed file throws and ends in the catch with flag still false.
                    doc.Load(destPath);
                    XmlElement root = doc.DocumentElement;
                    if (root != null)
                    {
                        // Both values fall back to an empty string when the config element lacks
                        // the attribute.
                        string rootGUID = "";
                        if (xElementConfig.Attribute("ID") != null)
                        {
                            rootGUID = xElementConfig.Attribute("ID").Value;
                        }
                        string rootName = "";
                        if (xElementConfig.Attribute("Name") != null)
                        {
                            rootName = xElementConfig.Attribute("Name").Value;
                        }
                        //工具生成标识信息
                        string Version = Assembly.GetEntryAssembly().GetName().Version.ToString();
                        // Holds the company name of the entry assembly, taken from its first
                        // AssemblyCompanyAttribute; it stays empty when there is no entry assembly
                        // or no such attribute.
                        string SoftwareOriginal = "";
                        Assembly ThisAssemblyInfo = Assembly.GetEntryAssembly();
                        if (ThisAssemblyInfo!=null)
                        {
                            object[] attributes = ThisAssemblyInfo.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                            if (attributes.Length > 0)
                            {
                                SoftwareOriginal = ((AssemblyCompanyAttribute)attributes[0]).Company;
                            }
                        }
                        // These root attributes are set on every successful run, so values already
                        // in the file are replaced. The hardware strings pass through
                        // XmlHelper.FormartXmlSpecString before they are written.
                        root.SetAttribute("ToolSoftwareOriginal", SoftwareOriginal);
                        root.SetAttribute("ToolCpuID", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                        root.SetAttribute("ToolMacAddr", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                        root.SetAttribute("ToolHadDiskSerialNumber", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                        // Local time at generation, formatted yyyy-MM-dd HH:mm:ss with a 24-hour
                        // clock.
                        root.SetAttribute("ToolToolGenerateExportTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        //标准版V3.8以上，修改生成文件中工程信息段落下的OfferID
                        if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 3.8m)
                        {
                            // Reached only when the update version converts to 3.8 or more, so
                            // "3.8" and "4.0" qualify and "3.7" does not. The side file sits in
                            // BaseDir and is named after ProjectCode, so ProjectCode P01 gives
                            // "投标文件编制程序--P01.xml". When that file is absent, the root's OfferID
                            // stays as loaded.
                            string EvaluateFile = Path.Combine(currentProjectInfo.BaseDir, $"投标文件编制程序--{currentProjectInfo.ProjectCode}.xml");
                            if (File.Exists(EvaluateFile))
                            {
                                // Only the first File element in document order is read, and its
                                // OfferID attribute is copied onto this document's root.
                                var evaluateElement = XDocument.Load(EvaluateFile).XPathSelectElement("//File");
                                var bidOfferID = XmlHelper.GetXmlAttributeValue(evaluateElement, "OfferID");
                                root.SetAttribute("OfferID", bidOfferID);
                            }
                        }
                        //联合体投标
                        if (!currentProjectInfo.IsAcceptConsortium)
                        {
                            //无联合体时 修改数据为单位信息
                            ProjectNumberInfo infoStr = new ProjectNumberInfo()
                            {
                                Name = "Company"
                            };
                            // Both lookups use the LinkID for consortium index 0; the ValidateInfo
                            // supplies the Id for a new entry when the project list has none.
                            var validInInfo = validInfoList.FirstOrDefault(t => t.TableLinkID == EditHelper.GetConsortiumTableLinkID(0));
                            var comPinfo = currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == EditHelper.GetConsortiumTableLinkID(0)).FirstOrDefault();
                            // The entry is added or updated before the value loop below, so the
                            // "ZC" value reaches the XML through the same mapping as every other
                            // entry.
                            if (comPinfo == null)
                            {
                                infoStr.Id = validInInfo.Id;
                                infoStr.Value = "ZC";
                                currentProjectInfo.ProjectInfoList.Add(infoStr);
                            }
                            else
                            {
                                comPinfo.Value = "ZC";
                            }
                        }
                        //基本信息
                        foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                        {
                            // An entry is written only when a ValidateInfo with the same Id
                            // exists, its IsEvaluate is not "0" and its XmlNodePath is non-empty;
                            // otherwise it is skipped without error.
                            ValidateInfo validInfo = validInfoList.FirstOrDefault(t => t.Id == baseInfo.Id);
                            if (validInfo != null && validInfo.IsEvaluate != "0")
                            {
                                string xPath = validInfo.XmlNodePath;
                                //添加的表单数据单独处理
                                if (!string.IsNullOrEmpty(xPath))
                                {
                                    //找节点
                                    var node = XmlHelper.MakeXPath(doc, null, xPath);
                                    // When XmlHelper.MakeXPath returns null, the entry is skipped.
                                    if (node != null)
                                    {
                                        // Because && binds tighter than ||, this reads as: no
                                        // LinkID, or entry not hidden, or (Type is "Table" and
                                        // XmlSaveType is not "Sheet"). A hidden entry with a
                                        // LinkID is written only in that last table case.
                                        if (string.IsNullOrEmpty(validInfo.LinkID) || !baseInfo.IsHide || validInfo.Type == "Table" && validInfo.XmlSaveType != "Sheet")
                                        {
                                            // An empty or null value is passed straight through,
                                            // so it never reaches the date parsing.
                                            if (string.IsNullOrEmpty(baseInfo.Value))
                                            {
                                                XmlHelper.WriteNodeValue(node, baseInfo.Value);
                                            }
                                            else if (validInfo.Type.Contains("Date"))
                                            {
                                                // A type of exactly "Date" keeps only yyyy-MM-dd.
                                                // Any other type containing "Date", such as
                                                // "DateTime", keeps yyyy-MM-dd HH:mm:ss.
                                                // Convert.ToDateTime throws on text it cannot parse,
                                                // which ends the whole run in the catch.
                                                if (validInfo.Type == "Date")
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
                                    }
                                }
                            }
                        }
                        //表单生成方法独立
                        CheckAndGenerateUtil.GenerateProjectTables(doc, xElementConfig, validInfoList, validTableList, currentProjectInfo);
                        //特殊处理项目编号，payment下
                        var paymentNode = doc.SelectSingleNode("//qualifyPayment");
                        // Without a qualifyPayment element, the payment block is left as loaded;
                        // table generation has already run by this point.
                        if (paymentNode != null)
                        {
                            // Existing children are discarded and a single detail element is
                            // rebuilt, so running this again on the same file does not pile up
                            // detail entries.
                            paymentNode.InnerXml = string.Empty;
                            var index = 1;
                            // The detail element gets j:id 1 and a j:jgId from
                            // CheckAndGenerateUtil.GetJGCode(1).
                            XmlNode telement = doc.CreateElement($"{"detail"}");
                            XmlHelper.WriteAttribute(doc, index.ToString(), telement, "j:id");
                            string jgcode = CheckAndGenerateUtil.GetJGCode(index);
                            XmlHelper.WriteAttribute(doc, jgcode, telement, "j:jgId");

                            XmlNode xmlNode = doc.CreateElement($"{"payNo"}");
                            // Each child value is looked up by a fixed
                            // QualificationPreliminary.jzj LinkID. If no entry matches,
                            // FirstOrDefault yields null, and that null is passed to
                            // WriteNodeValue.
                            XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.payNo").Select(o => o.Value).FirstOrDefault());
                            // With index at 1 and one added after each append, payNo, payTime,
                            // agentName, agentCodeType, agentCode, agentCodeSource, agentCompany,
                            // agentTel, projectNumber and deadline get j:num 1 through 10 in that
                            // order.
                            index = 1;
                            XmlHelper.WriteAttribute(doc, index.ToString(), xmlNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", xmlNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", xmlNode, "j:dName");
                            telement.AppendChild(xmlNode);
                            index++;
                            //交易 时间
                            XmlNode payTimeNode = doc.CreateElement($"{"payTime"}");
                            XmlHelper.WriteNodeValue(payTimeNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.payTime").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), payTimeNode, "j:num");
                            // payTime is the only child marked with j:type "long"; every other
                            // child here is marked "string".
                            XmlHelper.WriteAttribute(doc, $"long", payTimeNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", payTimeNode, "j:dName");
                            telement.AppendChild(payTimeNode);
                            index++;
                            //经办人姓名
                            XmlNode agentNameNode = doc.CreateElement($"{"agentName"}");
                            XmlHelper.WriteNodeValue(agentNameNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.agentName").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), agentNameNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", agentNameNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", agentNameNode, "j:dName");
                            telement.AppendChild(agentNameNode);
                            index++;
                            //经办人证件类型
                            XmlNode agentCodeTypeNode = doc.CreateElement($"{"agentCodeType"}");
                            XmlHelper.WriteNodeValue(agentCodeTypeNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.agentCodeType").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), agentCodeTypeNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", agentCodeTypeNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", agentCodeTypeNode, "j:dName");
                            telement.AppendChild(agentCodeTypeNode);
                            index++;
                            //经办人证件号
                            XmlNode agentCodeNode = doc.CreateElement($"{"agentCode"}");
                            XmlHelper.WriteNodeValue(agentCodeNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.agentCode").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), agentCodeNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", agentCodeNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", agentCodeNode, "j:dName");
                            telement.AppendChild(agentCodeNode);
                            index++;
                            //经办人身份证件归属地
                            XmlNode agentCodeSourceNode = doc.CreateElement($"{"agentCodeSource"}");
                            XmlHelper.WriteNodeValue(agentCodeSourceNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.agentCodeSource").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), agentCodeSourceNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", agentCodeSourceNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", agentCodeSourceNode, "j:dName");
                            telement.AppendChild(agentCodeSourceNode);
                            index++;
                            //经办人所属单位
                            XmlNode agentCompanyNode = doc.CreateElement($"{"agentCompany"}");
                            XmlHelper.WriteNodeValue(agentCompanyNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.agentCompany").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), agentCompanyNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", agentCompanyNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", agentCompanyNode, "j:dName");
                            telement.AppendChild(agentCompanyNode);
                            index++;
                            //经办人联系电话
                            XmlNode agentTelNode = doc.CreateElement($"{"agentTel"}");
                            XmlHelper.WriteNodeValue(agentTelNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.agentTel").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), agentTelNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", agentTelNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", agentTelNode, "j:dName");
                            telement.AppendChild(agentTelNode);
                            index++;
                            //项目编码
                            XmlNode projectNumberNode = doc.CreateElement($"{"projectNumber"}");
                            XmlHelper.WriteNodeValue(projectNumberNode, currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.projectNumber").Select(o => o.Value).FirstOrDefault());
                            XmlHelper.WriteAttribute(doc, index.ToString(), projectNumberNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", projectNumberNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", projectNumberNode, "j:dName");
                            telement.AppendChild(projectNumberNode);
                            index++;
                            //开标时间
                            XmlNode deadlineNode = doc.CreateElement($"{"deadline"}");
                            XmlHelper.WriteAttribute(doc, index.ToString(), deadlineNode, "j:num");
                            XmlHelper.WriteAttribute(doc, $"string", deadlineNode, "j:type");
                            XmlHelper.WriteAttribute(doc, $"未使用", deadlineNode, "j:dName");
                            // The deadline is written as yyyy-MM-dd only when it parses. A missing
                            // or unparsable value leaves deadlineNode without text, but the node
                            // is still appended with its j:num 10 attributes.
                            string timeStr = currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == "QualificationPreliminary.jzj.deadline").Select(o => o.Value).FirstOrDefault();
                            DateTime time;
                            if (!string.IsNullOrEmpty(timeStr) && DateTime.TryParse(timeStr, out time))
                            {
                                XmlHelper.WriteNodeValue(deadlineNode, time.ToString("yyyy-MM-dd"));
                            }
                            telement.AppendChild(deadlineNode);
                            index++;
                            // The detail element is attached to qualifyPayment only after all ten
                            // children are built.
                            paymentNode.AppendChild(telement);
                        }
                        //联合体成员单位名称
                        string com = currentProjectInfo.ProjectInfoList.Where(t => t.LinkID == $"QualificationPreliminary.qualifyJointSign.jointSignerName").Select(o => o.Value).FirstOrDefault();
                        // The same member name, read once from the
                        // qualifyJointSign.jointSignerName entry, goes into every qualifyJoint
                        // element here and every qualifyJointSign element in the next loop. When
                        // no entry matches, the null name is still passed to WriteNodeValue.
                        var items = doc.SelectNodes("//qualifyJoint");
                        foreach (XmlNode item in items)
                        {
                            // An existing jointSignerName child is overwritten in place. Otherwise
                            // a new element named unit, carrying j:name "jointSignerName", is
                            // appended to hold the value.
                            var node = item.SelectSingleNode("./jointSignerName");
                            if (node != null)
                            {
                                XmlHelper.WriteNodeValue(node, com);
                            }
                            else
                            {
                                XmlElement telement = doc.CreateElement($"{"unit"}");
                                XmlHelper.WriteAttribute(doc, $"jointSignerName", telement, "j:name");
                                XmlHelper.WriteAttribute(doc, $"string", telement, "j:type");
                                XmlHelper.WriteAttribute(doc, $"未使用", telement, "j:dName");
                                XmlHelper.WriteNodeValue(telement, com);
                                item.AppendChild(telement);
                            }
                        }
                        //联合体成员单位名称
                        var itemsCom = doc.SelectNodes("//qualifyJointSign");
                        // Same handling as the loop above, applied to qualifyJointSign elements.
                        foreach (XmlNode item in itemsCom)
                        {
                            var node = item.SelectSingleNode("./jointSignerName");
                            if (node != null)
                            {
                                XmlHelper.WriteNodeValue(node, com);
                            }
                            else
                            {
                                XmlElement telement = doc.CreateElement($"{"unit"}");
                                XmlHelper.WriteAttribute(doc, $"jointSignerName", telement, "j:name");
                                XmlHelper.WriteAttribute(doc, $"string", telement, "j:type");
                                XmlHelper.WriteAttribute(doc, $"未使用", telement, "j:dName");
                                XmlHelper.WriteNodeValue(telement, com);
                                item.AppendChild(telement);
                            }
                        }
                        // Saving to destPath replaces the loaded file, and flag becomes true only
                        // after the save returns.
                        doc.Save(destPath);
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message goes back to the caller, while the full exception text is logged
                // with the method name as prefix.
                errorMsg = ex.Message;
                LogHelper.WriteLog("GenerateFileBid:" + ex?.ToString());
                return flag;
            }
            // Reached with flag false only when the document had no root element.
            return flag;
        }
    }
}
