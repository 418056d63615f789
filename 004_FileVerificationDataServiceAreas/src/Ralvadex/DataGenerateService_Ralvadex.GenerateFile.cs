/*
 * Fills an existing bid-file XML at destPath from the in-memory project model and saves it back in
 * place, inside a lock on sharedState. GenerateFile loads the document, stamps root attributes
 * (tool version, hardware identifiers, creation time and a project code read from the first .xml
 * attachment), writes project fields to the nodes named by validInfoList, rebuilds the rows of
 * every configured table, fills several fixed summary nodes and the version nodes, and rebuilds
 * the attachment lists. Along the way it calls GenerateTemplateXmlToFile to write a separate GB
 * file and records that file's path in the document. After the save, fixProjectNumber runs on the
 * saved path. Any exception is logged and returned as false with errorMsg set to its message.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using FileVerification.EnvironmentUtil;

namespace FileVerification.DataService.Areas.Ralvadex
{
    public partial class DataGenerateService_Ralvadex : IDataGenerateService
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining GenerateFile, so it stays its own frame in stack
        /// traces such as the one logged in the catch block.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false until every step, including the save and fixProjectNumber, has finished;
            // the early return for a missing root yields false with an empty errorMsg and nothing
            // saved.
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                // All loading, editing and saving happens under this lock, so it is serialized
                // with any other code that locks sharedState.
                lock (sharedState)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A missing or malformed file makes Load throw, which ends in the catch block
                    // with false and the exception message in errorMsg.
                    xmlDoc.Load(destPath);

                    XmlElement rootXmlElment = xmlDoc.DocumentElement;
                    if (rootXmlElment == null)
                    {
                        return result;
                    }
                    // A missing attribute reads as an empty string; only XJDEDKFloatOrder is
                    // copied to the root, and only when it is non-empty.
                    string xjdedkFloatOrder = xElementConfig.Attribute("XJDEDKFloatOrder") == null ?
                        "" : xElementConfig.Attribute("XJDEDKFloatOrder").Value;

                    string xjdedkFloatLower = xElementConfig.Attribute("XJDEDKFloatLower") == null ?
                            "" : xElementConfig.Attribute("XJDEDKFloatLower").Value;

                    // The entry assembly's four-part version string becomes the ToolsVersion root
                    // attribute further down.
                    string toolsVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    string CompanyName = "";
                    Assembly assembly = Assembly.GetEntryAssembly();
                    if (assembly != null)
                    {
                        object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (attributes.Length > 0)
                        {
                            CompanyName = ((AssemblyCompanyAttribute)attributes[0]).Company;
                        }
                    }
                    if (!string.IsNullOrEmpty(xjdedkFloatOrder))
                    {
                        rootXmlElment.SetAttribute("XJDEDKFloatOrder", xjdedkFloatOrder);
                    }
                    // Picks the first attachment whose FileName ends with ".xml"; EndsWith here is
                    // case-sensitive, so a name ending in ".XML" is not picked.
                    AttachmentFileInfo xmlAttchInfo = currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(p => p.FileName.EndsWith(".xml"));
                    if (xmlAttchInfo != null)
                    {
                        // The path is plain string concatenation, so AttachmentDir and
                        // RelativePath must together supply the separator between folder and file.
                        string xmlPath = currentProjectInfo.AttachmentDir + xmlAttchInfo.RelativePath;
                        if (File.Exists(xmlPath))
                        {
                            // The project code is read from that attachment's root and stored as
                            // ProjectBMGuid; without such an attachment the root keeps whatever
                            // ProjectBMGuid it was loaded with, and that value is what
                            // fixProjectNumber receives at the end.
                            string projectGuid = XmlHelper.GetXmlAttributeValue(XElement.Load(xmlPath), "工程数字编码");
                            rootXmlElment.SetAttribute("ProjectBMGuid", projectGuid);
                        }
                    }
                    rootXmlElment.SetAttribute("ToolsVersion", toolsVersion);
                    // Each hardware identifier passes through FormartXmlSpecString before it
                    // becomes an attribute value.
                    rootXmlElment.SetAttribute("CPUID", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    rootXmlElment.SetAttribute("MAC", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    rootXmlElment.SetAttribute("DISKID", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Uses the local clock in 24-hour form with seconds precision.
                    rootXmlElment.SetAttribute("UpXMLCreateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    #region 根据工程配置信息，获取单位工程基本信息
                    //处理工程基本信息
                    if (currentProjectInfo.ProjectInfoList != null)
                    {
                        foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                        {
                            // Matches by prefix, and the first match in validInfoList order wins,
                            // so a field coded 1.B5 can pick up a check item coded 1.B5.6 if that
                            // item comes first.
                            ValidateInfo util = validInfoList.FirstOrDefault(p => p.Code.StartsWith(baseInfo.Code) ||
                            p.Code.StartsWith(baseInfo.Code + ".0"));
                            if (util != null)
                            {
                                if (util.IsEvaluate == "true") continue;//可经评标确定的字段不予上传，下载后由对方的投标文件提供
                                string xmlNodePath = util.XmlNodePath;
                                if (!string.IsNullOrEmpty(xmlNodePath))
                                {
                                    // The node is located from the check item's XmlNodePath; a
                                    // null result skips the field.
                                    XmlNode node = XmlHelper.MakeXPath(xmlDoc, null, xmlNodePath);
                                    if (node != null)
                                    {
                                        // The value is written when the check item has no LinkID,
                                        // or the field is not hidden, or the item is a bool not
                                        // saved by name; a hidden linked non-bool field leaves the
                                        // node as loaded.
                                        if (string.IsNullOrEmpty(util.LinkID) || !baseInfo.IsHide ||
                                            (util.Type == "bool" && util.XmlSaveType != "name"))
                                        {
                                            // An empty value is written as is, clearing the node's
                                            // text.
                                            if (string.IsNullOrEmpty(baseInfo.Value))
                                            {
                                                XmlHelper.WriteNodeValue(node, baseInfo.Value);
                                            }
                                            else if (util.Type.Contains("date"))
                                            {
                                                // Type "date" keeps only the day; any other type
                                                // containing "date" gets the full timestamp;
                                                // Convert.ToDateTime throws on text it cannot parse,
                                                // which fails the whole call, unlike the TryParse
                                                // used for table cells below.
                                                if (util.Type == "date")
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
                    }
                    #endregion

                    #region 读取单位工程专业信息
                    // forIndex, floatId and floatPid carry across all tables and rows so that
                    // Float_Order numbering can continue from one table to the next.
                    int forIndex = 0;
                    string floatPid = "";
                    string floatId = "";
                    int Order = 1;
                    // Records parent paths whose content has already been cleared, so tables
                    // sharing one XMLParentPath append to the same parent instead of wiping each
                    // other's rows.
                    List<string> floatPidLst = new List<string>();
                    //标段信息导入时，对类型Order的处理
                    int grOrder = 1;
                    string grCode = "";

                    //生成所有专业工程量清单
                    foreach (ProjectTable tableInfo in currentProjectInfo.ProjectTableList)
                    {

                        // Every Table element scanned must carry a Code attribute, since its Value
                        // is read without a null check.
                        XElement tableConfig = xElementConfig.Elements("Tables").Elements("Table")
                            .FirstOrDefault(p => p.Attribute("Code").Value == tableInfo.Code);
                        if (tableConfig == null)
                        {
                            continue;
                        }
                        // A table with no configuration or no XMLParentPath is skipped before any
                        // of its rows are built.
                        if (tableConfig.Attribute("XMLParentPath") == null
                            || string.IsNullOrEmpty(tableConfig.Attribute("XMLParentPath").Value))
                        {
                            continue;
                        }
                        string xmlParentPath = tableConfig.Attribute("XMLParentPath").Value;
                        // XMLParentPath is an XPath evaluated from the document.
                        XmlNode parentNode = xmlDoc.SelectSingleNode(xmlParentPath);
                        if (parentNode == null)
                        {
                            parentNode = xmlDoc.CreateElement(tableInfo.Name);
                        }
                        if (!floatPidLst.Contains(xmlParentPath))
                        {
                            // Cleared only on the first table that uses this parent path in this
                            // call.
                            parentNode.InnerXml = "";
                            floatPidLst.Add(xmlParentPath);
                        }
                        if (!tableInfo.IsOr || grCode != tableInfo.Code)
                            grOrder = 1;
                        grCode = tableInfo.Code;

                        if (tableInfo.TabRows != null)
                        {
                            foreach (ProjectSpecializedRowInfo rowInfo in tableInfo.TabRows)
                            {
                                // The TableValidate with the table's Code supplies the row element
                                // name, the code used for column codes and the name attribute;
                                // validInfoList and validTableList must contain matching entries
                                // for rows to be produced.
                                TableValidate tab = validTableList.FirstOrDefault(p => p.Code == tableInfo.Code);
                                XmlNode rowNode = xmlDoc.CreateElement(tab.XmlRowName);
                                // Order is the running grOrder, and Code is GetJGCode applied to
                                // that same number.
                                XmlHelper.WriteAttribute(xmlDoc, grOrder.ToString(), rowNode, "Order");
                                string orderStr = CheckAndGenerateUtil.GetJGCode(grOrder);
                                XmlHelper.WriteAttribute(xmlDoc, orderStr, rowNode, "Code");
                                if (rowInfo.TabRows != null)
                                {
                                    // columnOrder rises only for emitted columns, because every
                                    // skip happens before the increment: columns A (hidden), B and
                                    // C give B Order 1 and C Order 2.
                                    var columnOrder = 1;
                                    foreach (var columnInfo in rowInfo.TabRows)
                                    {
                                        // Cell keys are matched to check items by exact code,
                                        // unlike the prefix match used for project fields.
                                        ValidateInfo validInfo = validInfoList.FirstOrDefault(p => p.Code == columnInfo.Key);
                                        if (validInfo == null)
                                        {
                                            continue;
                                        }
                                        if (validInfo.IsHide == true)//隐藏列不生成XML
                                        {
                                            continue;
                                        }
                                        string xmlName = validInfo.XmlNodePath;
                                        if (string.IsNullOrEmpty(xmlName))
                                        {
                                            continue;
                                        }
                                        // The XmlNodePath is used directly as an element name, so
                                        // it must be a valid XML name or CreateElement throws.
                                        XmlNode colNode = xmlDoc.CreateElement(xmlName);
                                        string columnValueStr;
                                        if (validInfo.TypeInword == "bool")//规范要求不隐藏的bool类型固定为0否1是;
                                                                           //还原时再转回对应界面显示的是或否 
                                        {
                                            // Only a value equal to "true" ignoring case gives 1;
                                            // null, empty or any other text gives 0.
                                            bool boolValue = columnInfo.Value != null &&
                                                !string.IsNullOrEmpty(columnInfo.Value.Value) &&
                                                columnInfo.Value.Value.ToLower() == "true";
                                            XmlHelper.WriteNodeValue(colNode, boolValue ? "1" : "0");
                                        }
                                        else if (tableInfo.IsOr && validInfo.Identity == "true")
                                        {
                                            // In IsOr tables the identity column takes the row's
                                            // grOrder in place of any stored value.
                                            XmlHelper.WriteNodeValue(colNode, grOrder.ToString());
                                        }
                                        else if (columnInfo.Value != null &&
                                             !string.IsNullOrEmpty(columnInfo.Value.Value))
                                        {
                                            // Each date type is reformatted only when TryParse
                                            // succeeds; otherwise the raw text is written, and a
                                            // null or empty value leaves the element empty but
                                            // still adds it with its attributes.
                                            if (validInfo.Type == "date" &&
                                                         DateTime.TryParse(columnInfo.Value.Value, out DateTime dt1))
                                            {
                                                XmlHelper.WriteNodeValue(colNode, dt1.ToString("yyyy-MM-dd"));
                                            }
                                            else if (validInfo.Type == "datehour" &&
                                                         DateTime.TryParse(columnInfo.Value.Value, out DateTime dt2))
                                            {
                                                XmlHelper.WriteNodeValue(colNode, dt2.ToString("yyyy-MM-dd HH时"));
                                            }
                                            else if (validInfo.Type == "dateminute" &&
                                                         DateTime.TryParse(columnInfo.Value.Value, out DateTime dt3))
                                            {
                                                XmlHelper.WriteNodeValue(colNode, dt3.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(colNode, columnInfo.Value.Value);
                                            }
                                        }
                                        XmlHelper.WriteAttribute(xmlDoc, columnOrder.ToString(), colNode, "Order");
                                        // The column code is built by GetColumnCode from the
                                        // table's code and this column's position.
                                        columnValueStr = CheckAndGenerateUtil.GetColumnCode(tab.Code, columnOrder);
                                        XmlHelper.WriteAttribute(xmlDoc, columnValueStr, colNode, "Code");
                                        // A null cell value writes an empty name attribute.
                                        XmlHelper.WriteAttribute(xmlDoc, columnInfo.Value == null ? string.Empty : columnInfo.Value.Name, colNode, tab.AttributeNameInXml);
                                        rowNode.AppendChild(colNode);
                                        columnOrder++;
                                    }

                                    // The table's IsOr string, not the row's, decides whether a
                                    // Float_Order column is added.
                                    if (tab.IsOr == "true")
                                    {
                                        // forIndex restarts when the parent id changes and rises
                                        // when the table id changes: tables X and Y under parent P
                                        // give their rows 1 and 2, and a following table under
                                        // parent Q starts again at 1; rows of the same table all
                                        // share one number.
                                        if (floatId != tab.PId)
                                        {
                                            forIndex = 0;
                                        }
                                        floatId = tab.PId;
                                        if (floatPid != tab.Id)
                                        {
                                            forIndex++;
                                        }
                                        floatPid = tab.Id;
                                        XmlNode colNode2 = xmlDoc.CreateElement("Float_Order");
                                        XmlHelper.WriteNodeValue(colNode2, forIndex.ToString());
                                        // Float_Order sits after the last emitted column, e.g.
                                        // Order 4 after three cells.
                                        XmlHelper.WriteAttribute(xmlDoc, columnOrder.ToString(), colNode2, "Order");
                                        string columnValueStr = CheckAndGenerateUtil.GetColumnCode(tab.Code, columnOrder);
                                        XmlHelper.WriteAttribute(xmlDoc, columnValueStr, colNode2, "Code");
                                        XmlHelper.WriteAttribute(xmlDoc, "Float_Order", colNode2, tab.AttributeNameInXml);
                                        rowNode.AppendChild(colNode2);
                                    }
                                }
                                parentNode.AppendChild(rowNode);
                                // grOrder keeps rising across tables when the reset above does not
                                // apply.
                                grOrder++;
                            }
                        }
                        Order++;
                    }

                    #endregion

                    // Selects only ReplaceRow elements nested inside another ReplaceRow, at any
                    // depth; top-level ones get no Float_Order.
                    var replaceRows = xmlDoc.SelectNodes("//ReplaceRow//ReplaceRow");

                    foreach (XmlNode replaceRow in replaceRows)
                    {
                        XmlElement colNode = xmlDoc.CreateElement("Float_Order");
                        XmlHelper.WriteAttribute(xmlDoc, "ID", colNode, "Order");
                        XmlHelper.WriteAttribute(xmlDoc, "ID", colNode, "Code");
                        XmlHelper.WriteAttribute(xmlDoc, "ID", colNode, "Float_ID");
                        XmlNode selectRows = replaceRow.SelectSingleNode("Selected");
                        // The Float_Order text is "true" only when the Selected child's text is
                        // exactly 是; a missing Selected child or any other text gives an empty
                        // value.
                        if (selectRows != null && selectRows.InnerText == "是")
                        {
                            XmlHelper.WriteNodeValue(colNode, "true");
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(colNode, "");
                        }
                        replaceRow.AppendChild(colNode);

                    }
                    // OtherInfo always gets the fixed title; existing text is kept after a second
                    // heading on a new line, and empty text leaves only the title.
                    var xmlOtherTable = xmlDoc.SelectSingleNode("//OtherTable/OtherInfo");
                    if (xmlOtherTable != null)
                    {
                        string title = "-封装的是汇总数据表";
                        if (!string.IsNullOrEmpty(xmlOtherTable.InnerText))
                        {
                            title = title + Environment.NewLine + "-以下内容为单价文件中的其他表数据："
                                + xmlOtherTable.InnerText; 
                        }
                        XmlHelper.WriteNodeValue(xmlOtherTable, title);
                    }
                    #region 处理是否编制暂列金额 是否编制零星工作费 是否编制专业工程暂估价
                    // Env_RalvaDex.GetZzContent builds the content from the project and its
                    // tables, with a different wrapper and flag for each of the two areas;
                    // SetXmlContent places each result at its XPath.
                    string ZZForXml = FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex.
                        Env_RalvaDex.GetZzContent(currentProjectInfo,
                        currentProjectInfo.ProjectTableList, "<zzje></zzje>", true);
                  
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "//ZanZhangArea", ZZForXml);

                   string ZZForXml2 = FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex.
                        Env_RalvaDex.GetZzContent(currentProjectInfo,
                        currentProjectInfo.ProjectTableList, "<zzje2></zzje2>", false);

                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "//ZanZhangArea2", ZZForXml2);
            
                    #endregion

                    #region 处理完成情况

                   XmlNode xmlCurrComplete =  xmlDoc.SelectSingleNode("//DQWC");
                    
                    // hasver feeds the CurrentVersion choice in the version switch, hasver1 the
                    // wording of the completion text, and hasver2 its closing part; their values
                    // come from FormatHelper.SortIdxCompare against the named AttchVersion
                    // constants.
                    bool hasver =
                        FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, AttchVersion.Ver20,false);
                    bool hasver1 =
                        FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, AttchVersion.Ver40, false);
                    
                    bool hasver2 =
                      FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, AttchVersion.Ver44, false);
                    // True when any field coded 1.B5.7 exists, whatever its value.
                    bool hasver3 = currentProjectInfo.ProjectInfoList.Any(p => p.Code == "1.B5.7");
                    if (xmlCurrComplete != null)
                    {
                        // Each value is the first field with that exact code, or null when the
                        // code is absent; null concatenates as empty text.
                        var v1 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.6").Select(p => p.Value).FirstOrDefault();
                        var v2 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.6.1").Select(p => p.Value).FirstOrDefault();
                        var v3 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.2").Select(p => p.Value).FirstOrDefault();
                        var v4 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.3").Select(p => p.Value).FirstOrDefault();
                        var v5 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.4").Select(p => p.Value).FirstOrDefault();
                        var v6 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.7").Select(p => p.Value).FirstOrDefault();
                        var v8 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.8").Select(p => p.Value).FirstOrDefault();
                        // The text starts with fixed wording plus v1 and a CRLF, then branches on
                        // v3, hasver1, v2, v4 and v5, and ends with a tail chosen by hasver2 and
                        // hasver3; all flag tests compare with the literal "1".
                        string colevalvalue = "经开标时唱标记录中招标文件要求固定的其他内容，" + v1 + "\r\n";
                        // When v3 is "1", the text depends on hasver1 and v2, then on v4 and v5;
                        // when it is not, only hasver1 and v2 decide the middle part.
                        if (v3 == "1")
                        {
                            if (hasver1)
                            {
                                if (v2 == "1")
                                {
                                    colevalvalue += "已按要求填写(详见投标人须知";
                                    colevalvalue += "的表格1.B.5.7.对方的投标文件中添加";
                                }
                                else
                                {
                                    colevalvalue += "**** 未按收到的清单进行填写(详见投标人须知";
                                    colevalvalue += "的表格1.B.5.7.对方的投标文件中添加";
                                }
                            }
                            else
                            {
                                colevalvalue += "谨防废(拒)标处理已检（对方已关联的项目详见表2标段（包）概况）。";
                            }
                            if (v4 == "1")
                            {
                                colevalvalue += "本项目含有";
                                if (v5 == "谨防废标投标清单缺失")
                                {
                                    colevalvalue += "招标包报名登记卡";
                                    if (hasver1)
                                    {
                                        colevalvalue += ")。";
                                    }
                                    else
                                    {
                                        colevalvalue += "本项目无投标人关联关系承诺函，详见投标人须知(前附表3.6.1之八)。";
                                    }
                                }
                                else
                                {
                                    // An empty or absent v6 falls back to the name 投标承诺书.
                                    colevalvalue = colevalvalue + "本项目无《" + (string.IsNullOrEmpty(v6) ? "投标承诺书" : v6) + "》，见投标人须知表3.6.1之八投标人须知前附表。";
                                    if (hasver1)
                                    {
                                        colevalvalue += ")。";
                                    }
                                    else
                                    {
                                        colevalvalue += "本项目无投标人关联关系承诺函，详见投标人须知(前附表3.6.1之八)。";
                                    }
                                }
                            }
                            else
                            {
                                colevalvalue += "谨防投标人关联关系承诺函缺失";
                            }
                        }
                        else if (hasver1)
                        {
                            if (v2 == "1")
                            {
                                colevalvalue += "已按要求填写(详见投标人须知";
                                colevalvalue += "的表格1.B.5.7.)。";
                            }
                            else
                            {
                                colevalvalue += "**** 未按收到的清单进行填写(详见投标人须知";
                                colevalvalue += "的表格1.B.5.7.)。";
                            }
                        }
                        else
                        {
                            colevalvalue += "谨防废(拒)标处理已检。";
                        }
                        // The closing part depends on the 1.B5.9 flag only when hasver2 holds and
                        // no 1.B5.7 field exists; in every other case it uses the fixed 本项目无
                        // wording.
                        if (hasver2 && !hasver3)
                        {
                            if (currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.9").Select(p => p.Value).FirstOrDefault() == "1")
                            {
                                var v9 = currentProjectInfo.ProjectInfoList.Where(p => p.Code == "1.B5.9.1").Select(p => p.Value).FirstOrDefault();
                                // The value of field 1.B5.9.1 is inserted into the text.
                                colevalvalue = colevalvalue + "在" + v9 + ")。";
                            }
                            else
                            {
                                colevalvalue += "**** 未按收到的清单进行填写";
                            }
                            // As with v6, an empty or absent v8 is replaced by 投标承诺书.
                            colevalvalue = colevalvalue + "谨防" + (string.IsNullOrEmpty(v8) ? "投标承诺书" : v8) + "缺失";
                        }
                        else
                        {
                            colevalvalue = colevalvalue + "本项目无" + (string.IsNullOrEmpty(v8) ? "投标承诺书" : v8) + "缺失";
                        }
                        XmlHelper.WriteNodeValue( xmlCurrComplete, colevalvalue);
                    }
                    #endregion

                    #region 根据模板XML 统一修改GB版本操作
                    // The GB file goes under the application base directory, in Template\ then the
                    // ProjectID folder, with the backslashes written into the path literal.
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory + "Template\\" + currentProjectInfo.ProjectID + "\\文件特征及其工程数量提交文件.GB";
                    // The GB file is written before the Timestamp node is looked up, so it is
                    // created even when the document has no Timestamp node.
                    string path = GenerateTemplateXmlToFile(currentProjectInfo, baseDir, validInfoList, xElementConfig, templateXmlPath);
                    XmlNode timestampNode = xmlDoc.SelectSingleNode("//Timestamp");
                    if (timestampNode != null)
                    {
                        XmlHelper.WriteNodeValue(timestampNode, path);
                    }
                    // The first value of field 1.A.5 decides which version set is written; when
                    // the field is missing, the null value hashes to 0, no case matches, and
                    // isTenderVersion is false.
                    string versionId = currentProjectInfo.ProjectInfoList
                       .Where(p => p.Code == "1.A.5").Select(p => p.Value).FirstOrDefault();
                    XmlNode versionTypeNode = xmlDoc.SelectSingleNode("//VersionType");
                    // isTenderVersion uses the same hash as the last switch case and later decides
                    // how the attachment sections are filled.
                    uint versionVal_hash = ComputeStringHash(versionId);
                    bool isTenderVersion = versionVal_hash == 1725376989;

                    // Each case writes ReportVersion, CurrentVersion and VersionType only where
                    // those nodes exist; a hash matching no case leaves all three as loaded.
                    switch (versionVal_hash)
                    {
                        case 2450182735:
                        case 2318984283:
                            var xmlReportVersion = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xmlReportVersion != null)
                            {
                                XmlHelper.WriteNodeValue(xmlReportVersion, AttchVersion.Ver22);
                            }
                            var xmlCurrentVersion = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xmlCurrentVersion != null)
                            {
                                // In the cases that test hasver, CurrentVersion becomes Ver20 when
                                // hasver holds and Ver10 otherwise.
                                if (hasver)
                                {
                                    XmlHelper.WriteNodeValue(xmlCurrentVersion, AttchVersion.Ver20);
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(xmlCurrentVersion, AttchVersion.Ver10);
                                }
                            }
                            if (versionTypeNode != null)
                            {
                                XmlHelper.WriteNodeValue(versionTypeNode, "2.2浙江版");
                            }
                            break;
                        case 3559968322:
                            var xreportData = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xreportData != null)
                            {
                                XmlHelper.WriteNodeValue(xreportData, AttchVersion.Ver42);
                            }
                            var xcurdata = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xcurdata != null)
                            {
                                XmlHelper.WriteNodeValue(xcurdata, AttchVersion.Ver42);
                            }
                            if (versionTypeNode != null)
                            {
                                XmlHelper.WriteNodeValue(versionTypeNode, "2.2浙江版");
                            }
                            break;
                        case 2394694097:
                        case 2526305221:
                            var xmlReportVersion2 = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xmlReportVersion2 != null)
                            {
                                XmlHelper.WriteNodeValue(xmlReportVersion2, AttchVersion.Ver20);
                            }
                            var xmlCurrentVersion2 = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xmlCurrentVersion2 != null)
                            {
                                if (hasver)
                                {
                                    XmlHelper.WriteNodeValue(xmlCurrentVersion2, AttchVersion.Ver20);
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(xmlCurrentVersion2, AttchVersion.Ver10);
                                }
                            }
                            if (versionTypeNode != null)
                            {
                                XmlHelper.WriteNodeValue(versionTypeNode, "2.0地方版");
                            }
                            break;
                        case 4274128021:
                        case 4138906017:
                            var xreportData2 = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xreportData2 != null)
                            {
                                XmlHelper.WriteNodeValue(xreportData2, AttchVersion.Ver12);
                            }
                            var xcurdata2 = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xcurdata2 != null)
                            {
                                if (hasver)
                                {
                                    XmlHelper.WriteNodeValue(xcurdata2, AttchVersion.Ver20);
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(xcurdata2, AttchVersion.Ver10);
                                }
                            }
                            if (versionTypeNode != null)
                            {
                                // This check passes true as the third argument to SortIdxCompare,
                                // while the three flags above pass false.
                                if (FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, AttchVersion.Ver44, true))
                                {
                                    XmlHelper.WriteNodeValue(versionTypeNode, "4.4浙江版");
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(versionTypeNode, "1.2浙江版");
                                }
                            }
                            break;
                        case 3768357685:
                            var xreportData3 = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xreportData3 != null)
                            {
                                XmlHelper.WriteNodeValue(xreportData3, AttchVersion.Ver44);
                            }
                            var xcurdata3 = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xcurdata3 != null)
                            {
                                XmlHelper.WriteNodeValue(xcurdata3, AttchVersion.Ver42);
                            }
                            if (versionTypeNode != null)
                            {
                                XmlHelper.WriteNodeValue(versionTypeNode, "4.4浙江版");
                            }
                            break;
                        case 3371300624:
                        case 1895149028:
                            var xmlReportVersion3 = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xmlReportVersion3 != null)
                            {
                                XmlHelper.WriteNodeValue(xmlReportVersion3, AttchVersion.Ver24);
                            }
                            var xmlCurrentVersion3 = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xmlCurrentVersion3 != null)
                            {
                                if (hasver)
                                {
                                    XmlHelper.WriteNodeValue(xmlCurrentVersion3, AttchVersion.Ver20);
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(xmlCurrentVersion3, AttchVersion.Ver10);
                                }
                            }
                            if (versionTypeNode != null)
                            {
                                XmlHelper.WriteNodeValue(versionTypeNode, "2.4浙江版");
                            }
                            break;
                        case 3101251604:
                            var xreportData4 = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xreportData4 != null)
                            {
                                XmlHelper.WriteNodeValue(xreportData4, AttchVersion.Ver24);
                            }
                            var xcurdata4 = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xcurdata4 != null)
                            {
                                XmlHelper.WriteNodeValue(xcurdata4, AttchVersion.Ver20);
                            }
                            if (versionTypeNode != null)
                            {
                                // Here VersionType receives the raw 1.A.5 value rather than a
                                // fixed label.
                                XmlHelper.WriteNodeValue(versionTypeNode, versionId);
                            }
                            break;
                        case 1725376989:
                            var xreportData5 = xmlDoc.SelectSingleNode("//ReportVersion");
                            if (xreportData5 != null)
                            {
                                XmlHelper.WriteNodeValue(xreportData5, AttchVersion.Ver24);
                            }
                            var xcurdata5 = xmlDoc.SelectSingleNode("//CurrentVersion");
                            if (xcurdata5 != null)
                            {
                                XmlHelper.WriteNodeValue(xcurdata5, AttchVersion.Ver42);
                            }
                            if (versionTypeNode != null)
                            {
                                XmlHelper.WriteNodeValue(versionTypeNode, versionId);
                            }
                            break;
                    }
                    #endregion

                    #region 处理附件文件名

                    // FJZXML is used first and its Type attribute is set to Attachment;
                    // AttachmentFiles is used only when no FJZXML node exists.
                    XmlNode fjzxml = xmlDoc.SelectSingleNode("//FJZXML");
                    if (fjzxml != null)
                    {
                        fjzxml.Attributes["Type"].Value = "Attachment";
                    }
                    else
                    {
                        fjzxml = xmlDoc.SelectSingleNode("//AttachmentFiles");
                    }
                    if (fjzxml != null)
                    {
                        // The list is emptied before rebuilding, so attachments from the loaded
                        // file never carry over.
                        fjzxml.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null &&
                             currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            var Order1 = 1;
                            // Attachments with an empty FileName are skipped without using a
                            // number, so numbers stay consecutive.
                            foreach (var attchInfo in currentProjectInfo.AttachmentFileInfoList
                                .Where(p => !string.IsNullOrEmpty(p.FileName)))
                            {
                                XmlNode Item = xmlDoc.CreateElement("Item");
                                XmlHelper.WriteAttribute(xmlDoc, Order1.ToString(), Item, "Order");
                                // Code is the number padded with zeros to three digits, e.g. 7
                                // becomes "007"; PadLeft does not cut longer numbers, so 1234
                                // stays "1234".
                                XmlHelper.WriteAttribute(xmlDoc, Order1.ToString().PadLeft(3, '0'), Item, "Code");

                                XmlNode columnNode = xmlDoc.CreateElement("Float_Order");
                                 
                                XmlHelper.WriteAttribute(xmlDoc, "0", columnNode, "Order");
                                XmlHelper.WriteAttribute(xmlDoc, "INT", columnNode, "Code");
                                XmlHelper.WriteAttribute(xmlDoc, "投标文件授权书", columnNode, "Float_ID");
                                // The first child holds the same number as the Item's Order,
                                // because Order1 is advanced only after it is written.
                                XmlHelper.WriteNodeValue(columnNode, Order1.ToString());
                                Item.AppendChild(columnNode);

                                Order1++;
                                columnNode = xmlDoc.CreateElement("Float_Order");
                                XmlHelper.WriteAttribute(xmlDoc, "1", columnNode, "Order");
                                XmlHelper.WriteAttribute(xmlDoc, "Str", columnNode, "Code");
                                XmlHelper.WriteAttribute(xmlDoc, "FileName", columnNode, "Float_ID");
                                XmlHelper.WriteNodeValue(columnNode, attchInfo.FileName);
                                Item.AppendChild(columnNode);
                                columnNode = xmlDoc.CreateElement("Float_Order");
                                XmlHelper.WriteAttribute(xmlDoc, "2", columnNode, "Order");
                                XmlHelper.WriteAttribute(xmlDoc, "Str", columnNode, "Code");
                                XmlHelper.WriteAttribute(xmlDoc, "copyfileName", columnNode, "Float_ID");
                                // The copyfileName child is always written empty.
                                XmlHelper.WriteNodeValue(columnNode, "");
                                Item.AppendChild(columnNode);
                                fjzxml.AppendChild(Item);
                            }
                        }
                    }

                    //单位工程附件信息
                    XmlNode projectcxml = xmlDoc.SelectSingleNode("//DWGCFJXML");
                    // Each of these four sections is emptied, and in the tender version it gets
                    // the fixed text 招标方无此内容 instead.
                    if (projectcxml != null)
                    {
                        projectcxml.InnerXml = string.Empty;
                        if (isTenderVersion)
                        {
                            XmlHelper.WriteNodeValue(projectcxml, "招标方无此内容");
                        }
                    }
                    XmlNode bidFileXml = xmlDoc.SelectSingleNode("//ZBWJFJXML");
                    if (bidFileXml != null)
                    {
                        bidFileXml.InnerXml = string.Empty;
                        if (isTenderVersion)
                        {
                            XmlHelper.WriteNodeValue(bidFileXml, "招标方无此内容");
                        }
                    }
                    XmlNode tenderFileXml = xmlDoc.SelectSingleNode("//TBWJFJXML");
                    if (tenderFileXml != null)
                    {
                        tenderFileXml.InnerXml = string.Empty;
                        if (isTenderVersion)
                        {
                            XmlHelper.WriteNodeValue(tenderFileXml, "招标方无此内容");
                        }
                    }
                    XmlNode otherFileXml = xmlDoc.SelectSingleNode("//QTFJXML");
                    if (otherFileXml != null)
                    {
                        otherFileXml.InnerXml = string.Empty;
                        if (isTenderVersion)
                        {
                            XmlHelper.WriteNodeValue(otherFileXml, "招标方无此内容");
                        }
                    }
                    XmlNode gbFileXml = xmlDoc.SelectSingleNode("//GBFJXML");
                    // GBFJXML is emptied only outside the tender version; in the tender version it
                    // keeps its loaded content.
                    if (gbFileXml != null && !isTenderVersion)
                    {
                        gbFileXml.InnerXml = string.Empty;
                    }
                    #endregion

                    // The save comes before fixProjectNumber, which gets the saved path and the
                    // root's ProjectBMGuid; it still runs inside the lock, and its exceptions also
                    // end in the catch block.
                    xmlDoc.Save(destPath);

                    fixProjectNumber(currentProjectInfo, destPath, XmlHelper.GetXmlAttributeValue(rootXmlElment, "ProjectBMGuid"));

                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The log keeps the full exception text with its stack trace, while the caller
                // sees only the message.
                LogHelper.WriteLog("DataGenerateService_Ralvadex:GenerateFile:Error:" + ex.ToString());
                errorMsg = ex.Message;
                return false;
            }
            return result;
        }

        /// <summary>
        /// Computes the 32-bit FNV-1a hash over the string's UTF-16 characters, with null giving 0;
        /// for example "A" (65) gives (65 XOR 2166136261) × 16777619, keeping the low 32 bits,
        /// which is 3289118412.
        /// </summary>
        private static uint ComputeStringHash(string value)
        {
            uint hash = 0;
            if (value != null)
            {
                // 2166136261 is the FNV offset basis, the starting value for any non-null string.
                hash = 2166136261;
                for (int i = 0; i < value.Length; i++)
                {
                    // Each character is XORed in first and the result is then multiplied by the
                    // FNV prime; in the default unchecked context the uint product wraps to 32
                    // bits.
                    hash = (value[i] ^ hash) * 16777619;
                }
            }
            return hash;
        }

        /// <summary>
        /// 根据模板XML 统一修改GB版本：把项目字段按校验项的 XmlNodePath 写入 GB 文件（有模板
        /// templateXmlPath 时以它为底），存于 filePath 并返回该路径。
        /// </summary>
        private string GenerateTemplateXmlToFile(BidderFileInfo currentProjectInfo, string filePath, ThreadSafeObservableCollection<ValidateInfo> validInfoList, XElement xElementConfig, string templateXmlPath)
        {
            XmlDocument doc = new XmlDocument();
            // Without an existing template file, the document starts empty and is built only from
            // project fields.
            if (!string.IsNullOrEmpty(templateXmlPath) && File.Exists(templateXmlPath))
            {
                doc.Load(templateXmlPath);
            }
            if (currentProjectInfo.ProjectInfoList != null)
            {
                // Matching here uses equality, so a field coded 1.B5 does not pick up a check item
                // coded 1.B5.6 as GenerateFile's prefix test can; hidden and LinkID fields are not
                // filtered, and values are written without date formatting.
                foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    // Fields are matched to check items by code, as in GenerateFile.
                    ValidateInfo util = validInfoList.FirstOrDefault(p => p.Code == baseInfo.Code);
                    if (util == null || string.IsNullOrEmpty(util.XmlNodePath) || util.IsEvaluate == "true")
                    {
                        continue;
                    }
                    // The path's first step names the root, as in GenerateFile.
                    if (doc.DocumentElement == null)
                    {
                        // The root is named after the first step of the first usable path:
                        // "/Root/A/B" trims to "Root/A/B" and gives "Root"; later paths are
                        // expected to start from the same root.
                        doc.AppendChild(doc.CreateElement(util.XmlNodePath.Trim('/').Split('/')[0]));
                    }
                    // A null field value is written as an empty string.
                    XmlHelper.WriteNodeValue(XmlHelper.MakeXPath(doc, null, util.XmlNodePath), baseInfo.Value ?? "");
                }
            }
            if (doc.DocumentElement == null)
            {
                // With no template and no usable field, an empty GB root is added so the saved
                // file still has a root element.
                doc.AppendChild(doc.CreateElement("GB"));
            }
            // Creates any missing folders on the path; Save then overwrites an existing file of
            // the same name.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            doc.Save(filePath);
            // Returns the path it was given, which GenerateFile stores in the Timestamp node.
            return filePath;
        }
    }
}
