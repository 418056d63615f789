/*
 * Fills the XML file at destPath with one bid's data and saves it back over the same path. It
 * works on a single in-memory XmlDocument. It first sets root attributes: the entry assembly's
 * company, a software version from the first .lhtpf attachment, hardware strings, a timestamp and,
 * from version 3.8 on, a template code. It then writes scalar project values to the nodes named by
 * their ValidateInfo, rebuilds table rows from the config mapping, and regenerates the
 * FixedFormats row, the section cells under ExternalProject and the attachment list. The file is
 * only rewritten by the final Save, so any exception leaves it untouched and returns false with
 * errorMsg set. ProjectInfoList of the caller's object is also changed.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Windows;
using System.Reflection;
using System.Runtime.CompilerServices;

/****
 *生成文件处理公共类
 * */
namespace FileVerification.DataService.Areas.QuavoVel
{
    public partial class DataGenerateService_QuavoVel : IDataGenerateService
    {
        //生成投标文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Becomes true only after the final Save; the catch block returns it while it is still
            // false.
            bool isSuccess = false;

            // The out parameter must be assigned before any return; it stays empty on success.
            errorMsg = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                // destPath is both the input template and the output. The fixed paths used later
                // (/Root/FixedFormats, /Root/AttachmentFiles, Root/ExternalProject) only match
                // when the root element is named Root; otherwise those sections are silently
                // skipped.
                doc.Load(destPath);
                XmlElement rootNode = doc.DocumentElement;

                // Falls back to an empty string when the config element has no such attribute.
                string strBusinessCode = xElementConfig.Attribute("业务编码") != null ? xElementConfig.Attribute("业务编码").Value : "";

                //制作单位
                string strAppVersionCompany = "";
                // GetEntryAssembly can return null, for example when the process was started from
                // unmanaged code; ProviderName is then written as an empty string.
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    // Only the first AssemblyCompanyAttribute is read, and inherited attributes
                    // are excluded.
                    object[] arrVersion = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (arrVersion != null && arrVersion.Length > 0)
                    {
                        AssemblyCompanyAttribute objCompanyAttribute = (AssemblyCompanyAttribute)arrVersion[0];
                        strAppVersionCompany = objCompanyAttribute.Company;
                    }
                }

                string version = "";
                //取文件名中的文件
                AttachmentFileInfo attachemntFile = currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(f => Path.GetExtension(f.FileName) == ".lhtpf");
                if (attachemntFile != null)
                {
                    // This joins the paths by plain concatenation, not Path.Combine, so one side
                    // must carry the separator, e.g. "C:\att\" + "v.lhtpf".
                    string fileFullPath = currentProjectInfo.AttachmentDir + attachemntFile.RelativePath;
                    if (File.Exists(fileFullPath))
                    {
                        XElement xmlReader = XElement.Load(fileFullPath);

                        // The version is read as an attribute of that file's root element.
                        version = XmlHelper.GetXmlAttributeValue(xmlReader, "软件版本");

                        // Set only when the .lhtpf file exists; otherwise the template's existing
                        // ReferenceSysVersion, if any, is left as is.
                        rootNode.SetAttribute("ReferenceSysVersion", version);
                    }
                }

                // These five root attributes are always overwritten, even with empty strings, so
                // each save records the current provider, hardware and time.
                rootNode.SetAttribute("ProviderName", strAppVersionCompany);
                rootNode.SetAttribute("CPUID", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                rootNode.SetAttribute("MacIP", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                rootNode.SetAttribute("HardDiskID", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                // Local time with a 24-hour clock and seconds.
                rootNode.SetAttribute("tempDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                // TemplateCode is written only when the value returned by Helper.ToDecimal is at
                // least 3.8m; for lower values the template's attribute is left untouched.
                if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 3.8m)
                {
                    // The name is ConfigInfo.ProjectCodePrefix followed by ProjectCode and
                    // ".yltpf", inside BaseDir.
                    string projectFilePath = Path.Combine(currentProjectInfo.BaseDir, ConfigInfo.ProjectCodePrefix + currentProjectInfo.ProjectCode + ".yltpf");
                    if (File.Exists(projectFilePath))
                    {
                        // XPathSelectElement returns the first matching ProjectPackageFileInfo, so
                        // only that package's TemplateCode is used.
                        string templateCode = XmlHelper.GetXmlAttributeValue(XDocument.Load(projectFilePath).XPathSelectElement("ProjectManageFile/PackageFileInfos/ProjectPackageFileInfos/ProjectPackageFileInfo"), "TemplateCode");
                        rootNode.SetAttribute("TemplateCode", templateCode);
                    }
                }
                //基本信息
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    ProjectNumberInfo info = new ProjectNumberInfo()
                    {
                        Name = "联合体投标"
                    };

                    // valid is found by info.Name, so valid.Name always equals info.Name and the
                    // next lookup uses the same name either way.
                    ValidateInfo valid = validInfoList.FirstOrDefault(f => f.Name == info.Name);
                    ProjectNumberInfo baseInfo = currentProjectInfo.ProjectInfoList.Where(f => f.Name == (valid == null ? info.Name : valid.Name)).FirstOrDefault();
                    if (baseInfo == null)
                    {
                        if (valid != null)
                        {
                            // A newly added entry carries the ValidateInfo Id when one exists;
                            // otherwise Id keeps its default.
                            info.Id = valid.Id;
                        }
                        info.Value = "0";

                        currentProjectInfo.ProjectInfoList.Add(info);
                    }
                    else
                    {
                        baseInfo.Value = "0";
                    }
                }

                // Each entry is written to the existing node at its ValidateInfo's XmlNodePath.
                // Entries are skipped when they have no ValidateInfo, are marked IsEvaluate "1",
                // have no path, have a path missing from the document, or are hidden linked items.
                // Nodes are never created here.
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    // With duplicate names in validInfoList, only the first ValidateInfo is used.
                    ValidateInfo valid = validInfoList.FirstOrDefault(f => f.Name == baseInfo.Name);
                    if (valid == null || valid.IsEvaluate == "1") //评审信息入在评审书中不再入在XML文件
                    {
                        continue;
                    }
                    string xmlPath = valid.XmlNodePath;
                    if (string.IsNullOrEmpty(xmlPath))
                    {
                        continue;
                    }
                    // SelectSingleNode returns the first match only, so a path that matches
                    // several nodes fills just the first one.
                    XmlNode node = doc.SelectSingleNode(xmlPath);
                    if (node == null)
                    {
                        continue;
                    }
                    // The entry is skipped only when all of these hold: it has a LinkID, it is
                    // hidden, and it is either not a Flag or is saved inAttribute. A hidden linked
                    // Flag stored in any other way is still written.
                    if (!string.IsNullOrEmpty(valid.LinkID) && baseInfo.IsHide && (valid.Type != "Flag" || valid.XmlSaveType == "inAttribute"))  //如果是明标带出的并且关联其他的则不再生成文件
                    {
                        continue;
                    }
                    // Empty values are still written, so stale template content at that node is
                    // replaced.
                    if (string.IsNullOrEmpty(baseInfo.Value))
                    {
                        XmlHelper.WriteNodeValue(node, baseInfo.Value);
                    }
                    else
                    {
                        string goalValue = "";
                        // Types containing "DateTime" are normalised. Exactly "DateTime" keeps
                        // minutes (seconds dropped); any other type containing it keeps seconds.
                        // Convert.ToDateTime throws on unparseable text, which ends the whole
                        // generation through the catch.
                        if (valid.Type.Contains("DateTime"))
                        {
                            if (valid.Type == "DateTime")
                            {
                                goalValue = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm");
                            }
                            else
                            {
                                goalValue = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                        }
                        else
                        {
                            // Every other type is written verbatim.
                            goalValue = baseInfo.Value;
                        }

                        XmlHelper.WriteNodeValue(node, goalValue);
                    }
                }

                //表格信息
                int index = 0; //或表序列
                string tempTabID = "";
                string tempPid = "";
                // Holds paths whose target node has already been cleared, so several tables mapped
                // to one path append rows instead of wiping each other.
                List<string> hasCreateNodeList = new List<string>(); //已经创建的节点
                // tempJgIndex is the 1-based row sequence. It restarts for each table unless
                // consecutive or-table entries share the same code.
                int tempJgIndex = 1; //是否是或表序列
                string tempJGCode = string.Empty;
                foreach (var tableInfo in currentProjectInfo.ProjectTableList)
                {
                    // The table's mapping is the JH_集合/JH_表格 config element whose 英文标识 equals
                    // tableInfo.Code. Tables without a mapping or without a non-empty XmlNodePath
                    // are skipped entirely.
                    XElement xtemp = xElementConfig.Elements("JH_集合").Elements("JH_表格").FirstOrDefault(f => f.Attribute("英文标识") != null && tableInfo.Code == f.Attribute("英文标识").Value);
                    if (xtemp != null && xtemp.Attribute("XmlNodePath") != null && !string.IsNullOrEmpty(xtemp.Attribute("XmlNodePath").Value))
                    {
                        string xmlNodePath = xtemp.Attribute("XmlNodePath").Value;
                        XmlNode tempNode = doc.SelectSingleNode(xmlNodePath);
                        if (tempNode == null)
                        {
                            // When the path is absent, an element named after tableInfo.Name is
                            // appended to the root. That name must be a valid XML name or
                            // CreateElement throws.
                            tempNode = rootNode.AppendChild(doc.CreateElement(tableInfo.Name));
                        }

                        if (!hasCreateNodeList.Contains(xmlNodePath))
                        {
                            // Setting InnerXml to empty removes the template's existing children
                            // but keeps the node's attributes.
                            tempNode.InnerXml = "";
                            hasCreateNodeList.Add(xmlNodePath);
                        }

                        //是否是或表,若为同一个或表则JGSequence不变
                        if (!tableInfo.IsOr || tempJGCode != tableInfo.Code)
                        {
                            tempJgIndex = 1;
                        }
                        // Updated for every mapped table, so the check above always compares
                        // against the previous mapped table.
                        tempJGCode = tableInfo.Code;

                        if (tableInfo.TabRows != null)
                        {
                            //行信息
                            foreach (var rowInfo in tableInfo.TabRows)
                            {
                                // The TableValidate with the same code supplies the row element
                                // name, the column-name attribute, the IsOr flag string, and the
                                // PId and Id used for HTCode numbering.
                                var table = validTableList.FirstOrDefault(t => t.Code == tableInfo.Code);
                                //行属性
                                XmlNode hgNode = doc.CreateElement(table.XmlRowName);
                                // Each row gets its sequence number plus a code derived from it by
                                // GetJGCode.
                                XmlHelper.WriteAttribute(doc, tempJgIndex.ToString(), hgNode, ConfigInfo.JGSequenceInXml);
                                string nodeHgCode = CheckAndGenerateUtil.GetJGCode(tempJgIndex);
                                XmlHelper.WriteAttribute(doc, nodeHgCode, hgNode, ConfigInfo.JGCodeInXml);
                                //单元格信息
                                if (rowInfo.TabRows != null)
                                {
                                    // i counts only the cells actually written. Skipped columns
                                    // use no number, so the cell numbers stay contiguous.
                                    int i = 1; //列属性
                                    foreach (var columnInfo in rowInfo.TabRows)
                                    {
                                        // A column key is matched to a ValidateInfo by name.
                                        // Unmapped and hidden columns are not written.
                                        ValidateInfo validInfo = validInfoList.FirstOrDefault(f => f.Name == columnInfo.Key);
                                        if (validInfo == null || validInfo.IsHide) //非标隐因不需要保存入库
                                        {
                                            continue;
                                        }
                                        string xmlNodeColumnPath = validInfo.XmlNodePath;
                                        if (string.IsNullOrEmpty(xmlNodeColumnPath))
                                        {
                                            continue;
                                        }
                                        // Here XmlNodePath is used as an element name, not an
                                        // XPath, so it must be a valid XML name.
                                        XmlNode hgLcNode = doc.CreateElement(xmlNodeColumnPath);
                                        if (validInfo.TypeInword == "flag")
                                        {
                                            // A flag is "1" only when the value equals "是" after
                                            // ToLower; null, empty or any other text gives "0".
                                            bool isOk = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "是";
                                            XmlHelper.WriteNodeValue(hgLcNode, isOk ? "1" : "0"); //标记为否
                                        }
                                        else if (tableInfo.IsOr && validInfo.Identity == "1") //是或表的标识
                                        {
                                            // In an or-table, the identity column gets the row's
                                            // sequence number regardless of the entered value.
                                            XmlHelper.WriteNodeValue(hgLcNode, tempJgIndex.ToString());
                                        }
                                        else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                        {
                                            DateTime dtTemp;

                                            // If the text fails to parse for its date type, the
                                            // chain falls through to the last branch and the raw
                                            // text is written unchanged.
                                            if (validInfo.Type == "DateTime" && DateTime.TryParse(columnInfo.Value.Value, out dtTemp))
                                            {
                                                XmlHelper.WriteNodeValue(hgLcNode, dtTemp.ToString("yyyy-MM-dd HH:mm"));
                                            }
                                            else if (validInfo.Type == "日期正则表达式" && DateTime.TryParse(columnInfo.Value.Value, out dtTemp))
                                            {
                                                if (!string.IsNullOrEmpty(validInfo.OutputFormat))
                                                {
                                                    XmlHelper.WriteNodeValue(hgLcNode, dtTemp.ToString(validInfo.OutputFormat));
                                                }
                                                else
                                                {
                                                    // With no OutputFormat, the date is written as 14
                                                    // digits with no separators.
                                                    XmlHelper.WriteNodeValue(hgLcNode, dtTemp.ToString("yyyyMMddHHmmss"));
                                                }
                                            }
                                            else if (validInfo.Type == "Date" && DateTime.TryParse(columnInfo.Value.Value, out dtTemp))
                                            {
                                                XmlHelper.WriteNodeValue(hgLcNode, dtTemp.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(hgLcNode, columnInfo.Value.Value);
                                            }
                                        }
                                        else if (validInfo.Type == "TimeSpan" || (validInfo.InputValid ?? "").Contains("分钟"))
                                        {
                                            if (validInfo.OutputFormat == "day")
                                            {
                                                XmlHelper.WriteNodeValue(hgLcNode, "0");
                                            }
                                        }

                                        // Every written cell gets its position i, a code from
                                        // GetColumnCode(table.Code, i), and a name attribute
                                        // (named by table.AttributeNameInXml) holding the value's
                                        // Name, or the column key when the value is null.
                                        XmlHelper.WriteAttribute(doc, i.ToString(), hgLcNode, ConfigInfo.NumberInXml);

                                        string nodeLcCode = CheckAndGenerateUtil.GetColumnCode(table.Code, i);

                                        XmlHelper.WriteAttribute(doc, nodeLcCode, hgLcNode, ConfigInfo.CodeInXml);

                                        //列名xml中指定的名称
                                        XmlHelper.WriteAttribute(doc, columnInfo.Value != null ? columnInfo.Value.Name : columnInfo.Key, hgLcNode, table.AttributeNameInXml);

                                        hgNode.AppendChild(hgLcNode);
                                        i++;
                                    }

                                    // The string flag table.IsOr is separate from the
                                    // tableInfo.IsOr bool used above. When it is "1", an extra
                                    // HTCode cell is appended after the data cells, numbered i,
                                    // one past the last written cell.
                                    if (table.IsOr == "1")
                                    {
                                        if (tempPid != table.PId)
                                        {
                                            // Example: consecutive or-tables X and Y with PId P
                                            // give 1 to every row of X and 2 to every row of Y. A
                                            // later table with PId Q starts again at 1. Tables
                                            // without the flag leave these trackers unchanged.
                                            index = 0;
                                        }
                                        tempPid = table.PId;
                                        if (tempTabID != table.Id)
                                        {
                                            index++;
                                        }

                                        tempTabID = table.Id;

                                        XmlNode hgHtNode = doc.CreateElement("HTCode");
                                        XmlHelper.WriteNodeValue(hgHtNode, index.ToString());
                                        //序号
                                        XmlHelper.WriteAttribute(doc, i.ToString(), hgHtNode, ConfigInfo.NumberInXml);
                                        //编码
                                        string nodeHtCode = CheckAndGenerateUtil.GetColumnCode(table.Code, i);
                                        XmlHelper.WriteAttribute(doc, nodeHtCode, hgHtNode, ConfigInfo.CodeInXml);
                                        //列名xml中指定的名称
                                        XmlHelper.WriteAttribute(doc, "HTCode", hgHtNode, table.AttributeNameInXml);

                                        hgNode.AppendChild(hgHtNode);
                                    }
                                }

                                // A row is appended even when it has no cells, and each row
                                // advances the sequence.
                                tempNode.AppendChild(hgNode);
                                tempJgIndex++;
                            }
                        }
                    }
                }

                //固定格式专用，需要生成固定的
                XmlNode fixedFormats = doc.SelectSingleNode("/Root/FixedFormats");
                // Without a FixedFormats node under Root, this whole block is skipped.
                if (fixedFormats != null)
                {
                    // The block is cleared and rebuilt as one row with sequence 1 holding fifteen
                    // HTCode cells numbered 1 to 15 in a fixed order. The row element name reuses
                    // ConfigInfo.JGCodeInXml, and the name attribute is
                    // ConfigInfo.AttributeNameInXml rather than a table's.
                    fixedFormats.InnerXml = string.Empty;

                    int jIndex = 1;
                    XmlNode jNode = doc.CreateElement(ConfigInfo.JGCodeInXml);
                    XmlHelper.WriteAttribute(doc, jIndex.ToString(), jNode, ConfigInfo.JGSequenceInXml);
                    string jCode = CheckAndGenerateUtil.GetJGCode(jIndex);
                    XmlHelper.WriteAttribute(doc, jCode, jNode, ConfigInfo.JGCodeInXml);

                    XmlNode node = doc.CreateElement("HTCode");
                    // Each cell value is the first ProjectInfoList entry with that name.
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "项目编号").Select(f => f.Value).FirstOrDefault());
                    int cIndex = 1;
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "项目编号", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "项目编号", node, ConfigInfo.AttributeNameInXml);

                    jNode.AppendChild(node);
                    cIndex++;
                    // The "项目编号标识" cell holds the "开标日期" value formatted to minutes.
                    // DateTime.Parse throws on unreadable text, which aborts the generation.
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "项目编号标识", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "项目编号标识", node, ConfigInfo.AttributeNameInXml);

                    var dateStr = currentProjectInfo.ProjectInfoList.Where(f => f.Name == "开标日期").Select(f => f.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(dateStr))
                    {
                        XmlHelper.WriteNodeValue(node, DateTime.Parse(dateStr).ToString("yyyy-MM-dd HH:mm"));
                    }

                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "MarkName", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "MarkName", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "MarkName").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "Bidder", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "Bidder", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "Bidder").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsCertificateName", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsCertificateName", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "ContactsCertificateName").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsCertificateNo", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsCertificateNo", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "ContactsCertificateNo").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsName", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsName", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "ContactsName").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsMobile", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "ContactsMobile", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "ContactsMobile").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    // The ProviderName and CPUID cells come from ProjectInfoList entries, not from
                    // the root attributes set earlier, so the two can differ.
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "ProviderName", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "ProviderName", node, ConfigInfo.AttributeNameInXml);

                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "ProviderName").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "CPUID", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "CPUID", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "CPUID").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "GraduationDate", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "GraduationDate", node, ConfigInfo.AttributeNameInXml);

                    // GraduationDate is formatted only when a ValidateInfo exists and the text
                    // parses. Unlike table cells, unparseable text leaves this cell empty instead
                    // of writing the raw value.
                    var graduationDate = currentProjectInfo.ProjectInfoList.Where(f => f.Name == "GraduationDate").FirstOrDefault();
                    if (graduationDate != null && !string.IsNullOrEmpty(graduationDate.Value))
                    {
                        var valid = validInfoList.FirstOrDefault(f => f.Name == graduationDate.Name);
                        DateTime date;
                        if (valid != null && DateTime.TryParse(graduationDate.Value, out date))
                        {
                            if (valid.Type == "日期正则表达式")
                            {
                                if (!string.IsNullOrEmpty(valid.OutputFormat))
                                {
                                    XmlHelper.WriteNodeValue(node, date.ToString(valid.OutputFormat));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(node, date.ToString("yyyyMMddHHmmss"));
                                }
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, date.ToString("yyyy-MM-dd HH:mm"));
                            }
                        }
                    }
                    jNode.AppendChild(node);
                    cIndex++;

                    // The last four cells copy ProjectInfoList entries by name without formatting.
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "AppVersion", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "AppVersion", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "AppVersion").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "CMCC_CIPC", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "CMCC_CIPC", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "CMCC_CIPC").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "CMCC_CC", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "CMCC_CC", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "CMCC_CC").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);
                    cIndex++;
                    node = doc.CreateElement("HTCode");
                    XmlHelper.WriteAttribute(doc, cIndex.ToString(), node, ConfigInfo.NumberInXml);
                    XmlHelper.WriteAttribute(doc, "CMCC_CPDC", node, ConfigInfo.CodeInXml);
                    XmlHelper.WriteAttribute(doc, "CMCC_CPDC", node, ConfigInfo.AttributeNameInXml);
                    XmlHelper.WriteNodeValue(node, currentProjectInfo.ProjectInfoList.Where(f => f.Name == "CMCC_CPDC").Select(f => f.Value).FirstOrDefault());
                    jNode.AppendChild(node);

                    fixedFormats.AppendChild(jNode);
                }

                //特殊节点处理
                string tempValue = currentProjectInfo.ProjectInfoList.Where(f => f.Name == "分标号").Select(f => f.Value).FirstOrDefault();
                // On an XmlDocument, the relative path "Root/..." is evaluated from the document
                // node, so it selects the same nodes as "/Root/...". An existing cpartID child is
                // overwritten. Otherwise an HTCode cell numbered "1" is appended.
                foreach (XmlNode node in doc.SelectNodes("Root/ExternalProject/ProjectInfoItem"))
                {
                    var tempNode = node.SelectSingleNode("cpartID");
                    if (tempNode != null)
                    {
                        XmlHelper.WriteNodeValue(tempNode, tempValue);
                    }
                    else
                    {
                        XmlElement newNode = doc.CreateElement("HTCode");
                        XmlHelper.WriteAttribute(doc, "1", newNode, ConfigInfo.NumberInXml);
                        XmlHelper.WriteAttribute(doc, "cpartID", newNode, ConfigInfo.CodeInXml);
                        XmlHelper.WriteAttribute(doc, "id_section_num", newNode, ConfigInfo.AttributeNameInXml);
                        XmlHelper.WriteNodeValue(newNode, tempValue);

                        node.AppendChild(newNode);
                    }
                }

                //特殊节点处理
                foreach (XmlNode node in doc.SelectNodes("Root/ExternalProject/ProjectInfoItem"))
                {
                    // Same handling as the cpartID loop, for cpartName. An appended cell here is
                    // also numbered "1".
                    var tempNode1 = node.SelectSingleNode("cpartName");
                    if (tempNode1 != null)
                    {
                        XmlHelper.WriteNodeValue(tempNode1, tempValue);
                    }
                    else
                    {
                        XmlElement newNode1 = doc.CreateElement("HTCode");
                        XmlHelper.WriteAttribute(doc, "1", newNode1, ConfigInfo.NumberInXml);
                        XmlHelper.WriteAttribute(doc, "cpartName", newNode1, ConfigInfo.CodeInXml);
                        XmlHelper.WriteAttribute(doc, "id_section_name", newNode1, ConfigInfo.AttributeNameInXml);
                        XmlHelper.WriteNodeValue(newNode1, tempValue);

                        node.AppendChild(newNode1);
                    }
                }

                //附件信息
                XmlNode attachmentNode = doc.SelectSingleNode("/Root/AttachmentFiles");
                // The attachment list is cleared even when there are no attachments, so an empty
                // list leaves an empty node.
                if (attachmentNode != null)
                {
                    attachmentNode.InnerXml = string.Empty;
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int fileIndex = 1;
                        // Entries with an empty FileName are skipped and use no index. The .lhtpf
                        // file read earlier is listed like any other attachment.
                        foreach (var attachment in currentProjectInfo.AttachmentFileInfoList.Where(f => !string.IsNullOrEmpty(f.FileName)))
                        {
                            XmlNode rowNode = doc.CreateElement(ConfigInfo.JGCodeInXml);
                            XmlHelper.WriteAttribute(doc, fileIndex.ToString(), rowNode, ConfigInfo.JGSequenceInXml);
                            // The row code is the index left-padded to three digits: 7 becomes
                            // "007", 12 becomes "012", and 1234 stays "1234".
                            XmlHelper.WriteAttribute(doc, fileIndex.ToString().PadLeft(3, '0'), rowNode, ConfigInfo.JGCodeInXml);

                            XmlNode cellNode = doc.CreateElement("HTCode");
                            XmlHelper.WriteAttribute(doc, "1", cellNode, ConfigInfo.NumberInXml);
                            XmlHelper.WriteAttribute(doc, "FileIndex", cellNode, ConfigInfo.CodeInXml);
                            XmlHelper.WriteAttribute(doc, "序号", cellNode, ConfigInfo.AttributeNameInXml);
                            XmlHelper.WriteNodeValue(cellNode, fileIndex.ToString());
                            rowNode.AppendChild(cellNode);
                            // Incremented early; the other cells of this row do not use fileIndex,
                            // so their positions are the literals "2" and "3".
                            fileIndex++;

                            cellNode = doc.CreateElement("HTCode");
                            XmlHelper.WriteAttribute(doc, "2", cellNode, ConfigInfo.NumberInXml);
                            XmlHelper.WriteAttribute(doc, "FileName", cellNode, ConfigInfo.CodeInXml);
                            XmlHelper.WriteAttribute(doc, "文件名称", cellNode, ConfigInfo.AttributeNameInXml);
                            XmlHelper.WriteNodeValue(cellNode, attachment.FileName);
                            rowNode.AppendChild(cellNode);

                            cellNode = doc.CreateElement("HTCode");
                            XmlHelper.WriteAttribute(doc, "3", cellNode, ConfigInfo.NumberInXml);
                            XmlHelper.WriteAttribute(doc, "FileType", cellNode, ConfigInfo.CodeInXml);
                            XmlHelper.WriteAttribute(doc, "文件类型", cellNode, ConfigInfo.AttributeNameInXml);
                            // The type cell always holds the fixed text "附件".
                            XmlHelper.WriteNodeValue(cellNode, "附件");
                            rowNode.AppendChild(cellNode);

                            attachmentNode.AppendChild(rowNode);
                        }
                    }
                }

                //空节点处理
                if (currentProjectInfo.ProjectInfoList.Any(f => f.Name == "EmptyNodeShort" && f.Value == "1"))
                {
                    // Setting IsEmpty to true removes all child content, including text, and saves
                    // each HTCode under ExternalProject as a self-closing element with its
                    // attributes kept. This also blanks the cpartID and cpartName cells written
                    // above.
                    foreach (object emptyNode in doc.SelectNodes("/Root/ExternalProject//HTCode"))
                    {
                        ((XmlElement)emptyNode).IsEmpty = true;
                    }
                }

                // The file is overwritten only here, after every section has been built.
                doc.Save(destPath);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // The caller gets only the message. The full exception goes to the log, and the
                // on-disk file keeps its previous content.
                errorMsg = ex.Message;
                LogHelper.WriteLog("[FileGenerateService-GenerateFileBid]()-报错" + ex);
                // isSuccess is still false here, because an exception can only occur before it is
                // set.
                return isSuccess;
            }

            return isSuccess;
        }
    }
}
