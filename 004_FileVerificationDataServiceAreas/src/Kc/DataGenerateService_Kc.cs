/*
 * Fills XML data files from a BidderFileInfo. GenerateFile writes one file and GenerateFileBid
 * writes the bid file. Each loads the XML already at destPath, sets root attributes (company,
 * hardware identifiers, export time), writes single-value items to their configured nodes,
 * rebuilds table rows and fixed lists, and saves back to the same path. The config XElement maps
 * each project table Id to a target node through its table/row elements, and the ValidateInfo and
 * TableValidate lists give node names, types and flags for each value. GenerateFile also builds a
 * separate document from a template through GenerateZqXml and stores its markup in the data file;
 * after saving, GenerateZqAttachment copies the saved file and fills it from project items.
 * GenerateFile holds a static lock shared by all instances, and the static primKeyList is read
 * only by ZzSumRowIdx and keeps its contents across calls.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.Kc
{
    /// <summary>
    /// Implements IDataGenerateService and holds no instance fields, so both fields it uses are
    /// static and shared by every instance in the process.
    /// </summary>
    public class DataGenerateService_Kc : IDataGenerateService
    {

        #region///写入数据文件
        /// <summary>
        /// Static lock that GenerateFile holds for its whole load, modify and save sequence, so
        /// concurrent calls from any instance or thread run one after another; GenerateFileBid runs
        /// without it.
        /// </summary>
        private static object objlock = new object();
        /// <summary>
        /// Static list of table ids that ZzSumRowIdx has already seen. Nothing in this class ever
        /// clears it, so it lives for the whole process. GenerateFile and GenerateFileBid each
        /// declare their own local list with the same name and never touch this one.
        /// </summary>
        private static List<string> primKeyList = new List<string>();
        /// <summary>
        /// Returns true only after the data file at destPath has been rewritten and the attachment
        /// copy written; any exception is logged, its message goes to errorMsg, and the method
        /// returns false. The file at destPath must already exist and be loadable XML, because it
        /// is both the starting document and the output. validTableList must hold a TableValidate
        /// for every project Id whose table has rows.
        /// </summary>
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath,
                                 XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList,
                                 ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null,
                                 ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Becomes true only as the last step inside the lock, after both files have been
            // written.
            bool writeFlag = false;
            // errorMsg stays empty on every path that does not pass through the catch, including
            // the early return for a missing root.
            errorMsg = string.Empty;
            try
            {
                //xml文档同步控制
                lock (objlock)
                {
                    #region 通用
                    XmlDocument xmlDoc = new XmlDocument();
                    // The file is read from destPath and saved back to the same destPath below, so
                    // any nodes this method does not touch keep their loaded content.
                    xmlDoc.Load(destPath);
                    XmlElement xmlElementRoot = xmlDoc.DocumentElement;
                    // Returning here leaves the file on disk unchanged and reports false with an
                    // empty errorMsg.
                    if (xmlElementRoot == null) return writeFlag;
                    //xml配置文件
                    string tableXmlPath = ConfigPathElement(xElementConfig, "武工审查/更新配置/武器装备更新项配置小股/更新文件/计划清单更新新版/1.股级计划清单XML模板文件版本号及开发者说明/1.0.0") == null ? "" : ConfigPathElement(xElementConfig, "武工审查/更新配置/武器装备更新项配置小股/更新文件/计划清单更新新版/1.股级计划清单XML模板文件版本号及开发者说明/1.0.0").Value;
                    if (ConfigPathElement(xElementConfig, "武工审查/更新配置/武器装备预算单/更新文件/3.01文件更新") != null)
                    {
                        string a = ConfigPathElement(xElementConfig, "武工审查/更新配置/武器装备预算单/更新文件/3.01文件更新").Value;
                    }
                    //当前工具版本号
                    Assembly.GetEntryAssembly().GetName().Version.ToString();
                    //公司名称
                    string companyName = "";
                    // The company name is the Company text of the first AssemblyCompanyAttribute
                    // on the entry assembly. It stays empty when there is no entry assembly or no
                    // such attribute, and the empty value is still written to the root below.
                    Assembly ass = Assembly.GetEntryAssembly();
                    if (ass != null)
                    {
                        object[] arr = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (arr.Length != 0)
                        {
                            companyName = ((AssemblyCompanyAttribute)arr[0]).Company;
                        }
                    }
                    // The template-version attribute is set only when the config path exists and
                    // holds non-empty text; otherwise whatever version attribute the loaded file
                    // already has is kept.
                    if (!string.IsNullOrEmpty(tableXmlPath))
                    {
                        //数据XML版本等
                        xmlElementRoot.SetAttribute("模板版本", tableXmlPath);
                    }
                    xmlElementRoot.SetAttribute("开发公司", companyName);
                    // Each hardware value passes through XmlHelper.FormartXmlSpecString before it
                    // becomes an attribute; the three hardware lookups run on every call.
                    xmlElementRoot.SetAttribute("计算机CPU序列号", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xmlElementRoot.SetAttribute("计算机网卡地址", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xmlElementRoot.SetAttribute("计算机硬盘序列号", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Local time at the moment of generation; the HH pattern gives a 24-hour
                    // clock, so an afternoon export shows hours 12 to 23.
                    xmlElementRoot.SetAttribute("导出日期", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    #endregion

                    // Writes the single-value items. Each ProjectNumberInfo is paired with its
                    // ValidateInfo by Id. An item with no rule, no path or no resolvable node is
                    // skipped silently rather than failing the call.
                    foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)//大项
                    {
                        // FirstOrDefault, so when several rules share an Id, the first one in
                        // validInfoList decides how the item is written.
                        ValidateInfo valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                        // Items whose rule has IsEvaluate "是" are kept out of this file;
                        // GenerateZqXml writes exactly those items into its own document instead.
                        if (valid == null || valid.IsEvaluate == "是") continue;
                        string nodePath = valid.XmlNodePath;
                        if (string.IsNullOrEmpty(nodePath)) continue;
                        // XmlHelper.MakeXPath receives the document, a null context node and the
                        // rule's path; a null result skips the item.
                        XmlNode node = XmlHelper.MakeXPath(xmlDoc, null, nodePath);
                        if (node == null) continue;
                        // Skips hidden linked items unless they are integer-typed and not saved as
                        // "输出". With LinkID set and IsHide true, a Type other than "整数型:(Int)"
                        // skips the item, and so does XmlSaveType "输出" even for that type. Items
                        // that are visible, or have no LinkID, never skip here.
                        if (!string.IsNullOrEmpty(valid.LinkID) && baseInfo.IsHide && (valid.Type != "整数型:(Int)" || valid.XmlSaveType == "输出"))
                        {
                            continue;
                        }
                        // Null or empty values are written as they are and the loop moves on,
                        // which keeps empty text away from Convert.ToDateTime below, since it
                        // throws on an empty string.
                        if (string.IsNullOrEmpty(baseInfo.Value))
                        {
                            XmlHelper.WriteNodeValue(node, baseInfo.Value);
                            continue;
                        }
                        // The type is matched by substring, so any type text containing
                        // "日期:(DateTime)" arrives here. Only the exact text writes the date alone;
                        // every longer type containing it writes date and time. Convert.ToDateTime
                        // throws on text it cannot parse, and the catch then fails the whole call.
                        if (valid.Type.Contains("日期:(DateTime)"))
                        {
                            if (valid.Type == "日期:(DateTime)")
                            {
                                // Any time part in the stored value is dropped; only the
                                // yyyy-MM-dd part reaches the node.
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        else
                        {
                            // Non-date items keep their raw stored text with no conversion.
                            XmlHelper.WriteNodeValue(node, baseInfo.Value);
                        }
                    }

                    #region 小项
                    // Numbering state for table rows, carried across projects in list order:
                    // orNum, oldId and oldPid drive the FY_ORIndex column, and chapterNum with
                    // oldTableCode drives FY_RowIndex.
                    int orNum = 0;
                    string oldId = "";
                    string oldPid = "";
                    // This local list, not the static field with the same name, records which
                    // target nodes have already been emptied during this call.
                    List<string> primKeyList = new List<string>();
                    int chapterNum = 1;
                    int chapterOrIndex = 1;
                    string oldTableCode = "";

                    // Each ProjectTable becomes rows under the node named by its config rule.
                    // Projects are handled in list order, and both row numbering and or-numbering
                    // depend on that order.
                    foreach (ProjectTable project in currentProjectInfo.ProjectTableList)
                    {
                        // The rule is the first row element, under a table child of the config,
                        // whose name attribute equals project.Id; its target attribute is an XPath
                        // to the table node. A project with no rule or an empty target is skipped,
                        // and a skipped project does not update oldTableCode.
                        XElement xelRule = xElementConfig.Elements("table").Elements("row").FirstOrDefault(t => t.Attribute("name") != null && t.Attribute("name").Value == project.Id);
                        if (xelRule == null || xelRule.Attribute("target") == null || string.IsNullOrEmpty(xelRule.Attribute("target").Value)) continue;
                        string table = xelRule.Attribute("target").Value;
                        //找到或创建文件节点
                        XmlNode nodeTable = xmlDoc.SelectSingleNode(table);
                        // When the target path matches nothing, a new element named after
                        // project.Name is created and appended to the document root.
                        if (nodeTable == null)
                        {
                            nodeTable = xmlDoc.CreateElement(project.Name);
                            xmlElementRoot.AppendChild(nodeTable);
                        }
                        // A target's existing children are cleared only the first time it is met
                        // in this call, so several projects mapped to the same target append into
                        // one node. For example, projects A and B both targeting X leave A's rows
                        // followed by B's rows.
                        if (!primKeyList.Contains(table))
                        {
                            nodeTable.InnerXml = "";
                            primKeyList.Add(table);
                        }
                        //重新计算序号
                        if (!project.IsOr || oldTableCode != project.Code)
                        {
                            // Numbering restarts at 1 unless the project is an 'or' table with the
                            // same Code as the previous project handled. For example, consecutive
                            // IsOr projects with Code C and 2 and 3 rows get rows 1,2 and 3,4,5; a
                            // following non-IsOr project starts again at 1.
                            chapterNum = 1;
                        }
                        oldTableCode = project.Code;
                        if (project.TabRows != null)
                        {
                            foreach (ProjectSpecializedRowInfo rowInfo in project.TabRows)//单行
                            {
                                // The TableValidate is looked up again for each row by project.Id.
                                // It supplies the row element name, the table Code used for column
                                // codes and the attribute that carries cell names.
                                TableValidate tableValid = validTableList.FirstOrDefault(t => t.Id == project.Id);
                                // Every row of one project uses the same element name,
                                // tableValid.XmlRowName.
                                XmlNode nodeTableRow = xmlDoc.CreateElement(tableValid.XmlRowName);
                                // FY_RowIndex holds the plain running number.
                                XmlHelper.WriteAttribute(xmlDoc, chapterNum.ToString(), nodeTableRow, "FY_RowIndex");
                                // GetJGCode gets the same running number, so when 'or' numbering
                                // continues across projects, the chapter code continues with it.
                                string chapterNumOr = CheckAndGenerateUtil.GetJGCode(chapterNum);
                                XmlHelper.WriteAttribute(xmlDoc, chapterNumOr, nodeTableRow, "FY_ChapterIndex");

                                #region 每行每列
                                // A row with no cell dictionary still gets its row element and
                                // number, but no cells and no FY_ORIndex column.
                                if (rowInfo.TabRows != null)
                                {
                                    // columnIndex counts only cells that are written, because
                                    // skipped cells continue before the increment. For example,
                                    // cells a, hidden b and c get Index 1 and 2.
                                    int columnIndex = 1;
                                    foreach (KeyValuePair<string, ProjectSpecializedInfo> columnInfo in rowInfo.TabRows)//单元格
                                    {
                                        // Each cell key is a ValidateInfo Id; cells with no rule
                                        // or with IsHide set are dropped, and their neighbours
                                        // close the gap in Index.
                                        ValidateInfo validateInfo = validInfoList.FirstOrDefault(v => v.Id == columnInfo.Key);
                                        if (validateInfo == null || validateInfo.IsHide) continue;
                                        string columnNodePath = validateInfo.XmlNodePath;
                                        if (string.IsNullOrEmpty(columnNodePath)) continue;
                                        // The rule's XmlNodePath is used here as the element name
                                        // of a new child, not as a path, so it must be a valid XML
                                        // name or CreateElement throws and the call fails.
                                        XmlNode columnNode = xmlDoc.CreateElement(columnNodePath);

                                        // Integer-typed cells are chosen by TypeInword, not Type,
                                        // and this check comes before the identity and value
                                        // branches.
                                        if (validateInfo.TypeInword == "整数型:(Int)")
                                        {
                                            // The cell becomes "是" only when its value lower-cased
                                            // equals "是"; any other value, an empty value or a
                                            // missing cell gives "0". For example "是" gives "是",
                                            // while "否" or "" gives "0".
                                            bool bolValue = (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "是");
                                            XmlHelper.WriteNodeValue(columnNode, bolValue ? "是" : "0");
                                        }
                                        else if (project.IsOr && validateInfo.Identity == "是")
                                        {
                                            // In an 'or' table the identity column takes the
                                            // running row number instead of its stored value, so
                                            // it equals FY_RowIndex; for the third row of a
                                            // continued sequence it writes 3.
                                            XmlHelper.WriteNodeValue(columnNode, chapterNum.ToString());
                                        }
                                        else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                        {
                                            // Date cells use TryParse, so text that does not parse
                                            // falls through to the last branch and is written raw
                                            // instead of failing the call.
                                            if (validateInfo.Type == "日期:(DateTime)" && DateTime.TryParse(columnInfo.Value.Value, out var dateValue))
                                            {
                                                XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd"));
                                            }
                                            else if (validateInfo.Type == "日期时间:(DateTime)" && DateTime.TryParse(columnInfo.Value.Value, out dateValue))
                                            {
                                                // Date-time cells are written with date and time.
                                                XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else if (validateInfo.Type == "时间:(Time)" && DateTime.TryParse(columnInfo.Value.Value, out dateValue))
                                            {
                                                // Time cells are also written with full date and
                                                // time; for input holding only a time, TryParse
                                                // supplies the current date.
                                                XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else
                                            {
                                                // Non-date types, and date-typed text that TryParse
                                                // rejects, keep the raw stored string.
                                                XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                            }

                                        }

                                        // Attributes are added to every created cell, including
                                        // cells whose value branch wrote nothing, such as a
                                        // non-integer cell with an empty value.
                                        XmlHelper.WriteAttribute(xmlDoc, columnIndex.ToString(), columnNode, "Index");
                                        // ColIndex comes from CheckAndGenerateUtil.GetColumnCode
                                        // with the table Code and the same running column number
                                        // as Index.
                                        string columnIndexOr = CheckAndGenerateUtil.GetColumnCode(tableValid.Code, columnIndex);
                                        XmlHelper.WriteAttribute(xmlDoc, columnIndexOr, columnNode, "ColIndex");

                                        // The cell's Name is stored under the attribute named by
                                        // tableValid.AttributeNameInXml; when the cell value is
                                        // null, an empty string is written.
                                        XmlHelper.WriteAttribute(xmlDoc, columnInfo.Value?.Name ?? string.Empty, columnNode, tableValid.AttributeNameInXml);
                                        nodeTableRow.AppendChild(columnNode);
                                        columnIndex++;
                                    }

                                    #region 或的序号
                                    // For 'or' tables an extra FY_ORIndex child numbers the tables
                                    // within a parent group. orNum resets when PId changes and
                                    // grows when the table Id changes, so every row of one table
                                    // shares a number. For example, tables T1 and T2 under parent
                                    // P and then T3 under Q give 1, 2 and 1.
                                    if (tableValid.IsOr == "是")
                                    {
                                        if (oldPid != tableValid.PId)
                                        {
                                            orNum = 0;
                                        }
                                        oldPid = tableValid.PId;
                                        if (oldId != tableValid.Id)
                                        {
                                            orNum++;
                                        }
                                        oldId = tableValid.Id;
                                        XmlNode xmlNodeOr = xmlDoc.CreateElement("FY_ORIndex");
                                        XmlHelper.WriteNodeValue(xmlNodeOr, orNum.ToString());
                                        // The extra column takes the Index after the last written
                                        // cell, because columnIndex was already advanced past it;
                                        // for a row with three written cells it gets 4.
                                        XmlHelper.WriteAttribute(xmlDoc, columnIndex.ToString(), xmlNodeOr, "Index");
                                        string columnIndexOr = CheckAndGenerateUtil.GetColumnCode(tableValid.Code, columnIndex);
                                        XmlHelper.WriteAttribute(xmlDoc, columnIndexOr, xmlNodeOr, "ColIndex");
                                        // The name attribute of this column holds the literal text
                                        // "AttributeName" rather than a cell name.
                                        XmlHelper.WriteAttribute(xmlDoc, "AttributeName", xmlNodeOr, tableValid.AttributeNameInXml);
                                        nodeTableRow.AppendChild(xmlNodeOr);
                                    }

                                    #endregion
                                }
                                #endregion

                                // Rows are appended in list order, and chapterNum advances once
                                // per row, including rows without cells.
                                nodeTable.AppendChild(nodeTableRow);
                                chapterNum++;
                            }


                        }
                        // Counts projects that reach this point, whether or not they had rows.
                        chapterOrIndex++;
                    }
                    #endregion

                    #region 政治条目

                    // Both FY_ZZContent nodes get text built by Env_Kc.GetZzContent from the same
                    // project data with different arguments, and
                    // CheckAndGenerateUtil.SetXmlContent places that text.
                    var str = Env_Kc.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "1", true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "FY_ZZContent1", str);

                    var str2 = Env_Kc.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "7", false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "FY_ZZContent2", str2);
                    #endregion

                    #region 证券解析
                    // Working-copy path in the Data folder under the application base directory,
                    // one per project. For example, ProjectID P7 gives BaseDirectory +
                    // "Data/temp_zq_P7backup.xml"; GenerateZqXml overwrites it on every call.
                    var str3 = AppDomain.CurrentDomain.BaseDirectory + "Data/temp_zq_" + currentProjectInfo.ProjectID + "backup.xml";
                    // Returns the generated document's markup, or an empty string when the
                    // template has no ExplainingSecurities node.
                    var zqContent = GenerateZqXml(currentProjectInfo, str3, validInfoList, xElementConfig, templateXmlPath);

                    // SelectSingleNode on the document starts from the document node, so the first
                    // step names the root element; when nothing matches, the generated markup is
                    // not stored anywhere in the data file.
                    XmlNode xmlZqNode = xmlDoc.SelectSingleNode("技术资料类型/证券解析");
                    if (xmlZqNode != null)
                    {
                        // The whole generated markup goes to WriteNodeValue as one string for this
                        // node.
                        XmlHelper.WriteNodeValue(xmlZqNode, zqContent);
                    }
                    #endregion

                    // When the first item with WordFieldName FY_BZWBDate has the value "2", two
                    // fixed nodes get fixed values. Any other value, or no such item, leaves both
                    // nodes as they were loaded.
                    if (currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_BZWBDate").Select(a => a.Value).FirstOrDefault() == "2")
                    {
                        XmlNode modNode = xmlDoc.SelectSingleNode("政治条目信息/标准格式");
                        if (modNode != null)
                        {
                            XmlHelper.WriteNodeValue(modNode, "1");
                        }
                        //保密信息
                        modNode = xmlDoc.SelectSingleNode("保密信息/选择项");
                        // Each of the two overrides applies only when its own node exists,
                        // independently of the other.
                        if (modNode != null)
                        {
                            XmlHelper.WriteNodeValue(modNode, "整数型:(Int)");
                        }
                    }
                    //附件列表
                    XmlNode colNode = xmlDoc.SelectSingleNode("附件列表/附件");
                    // The attachment node is emptied whenever it exists, so a project with no
                    // attachments, or none of type Technology, ends up with an empty list.
                    if (colNode != null)
                    {
                        colNode.InnerXml = string.Empty;
                        // Null and empty attachment lists both leave the node emptied; the count
                        // check only avoids building the filtered sequence.
                        if (currentProjectInfo.AttachmentFileInfoList != null)
                        {
                            if (currentProjectInfo.AttachmentFileInfoList.Count > 0)
                            {
                                int fileCount = 1;
                                // Only attachments of type Technology are listed, in their stored
                                // order; attachments of other types are left out without affecting
                                // the numbering.
                                foreach (AttachmentFileInfo fileInfo in currentProjectInfo.AttachmentFileInfoList.Where(a => a.FileType == AttachmentType.Technology))
                                {
                                    XmlNode colChildNode = xmlDoc.CreateElement("file");
                                    // Each file element holds three FY_ORIndex children: its
                                    // sequence number, its file name and the fixed text "无密".
                                    XmlHelper.WriteAttribute(xmlDoc, fileCount.ToString(), colChildNode, "FY_RowIndex");
                                    // PadLeft pads to three digits but never cuts: the 7th file
                                    // gets "007", and a 1000th would get "1000".
                                    XmlHelper.WriteAttribute(xmlDoc, fileCount.ToString().PadLeft(3, '0'), colChildNode, "FY_ChapterIndex");
                                    XmlNode normalColNode = xmlDoc.CreateElement("FY_ORIndex");
                                    XmlHelper.WriteAttribute(xmlDoc, "ApplyDate", normalColNode, "Index");
                                    XmlHelper.WriteAttribute(xmlDoc, "Applydate", normalColNode, "ColIndex");
                                    XmlHelper.WriteAttribute(xmlDoc, "Format", normalColNode, "FormatType");
                                    // fileCount advances only after this first child, so
                                    // FY_RowIndex, FY_ChapterIndex and this value all carry the
                                    // same number for one file.
                                    XmlHelper.WriteNodeValue(normalColNode, fileCount.ToString());
                                    colChildNode.AppendChild(normalColNode);
                                    fileCount++;
                                    normalColNode = xmlDoc.CreateElement("FY_ORIndex");
                                    XmlHelper.WriteAttribute(xmlDoc, "FileName", normalColNode, "Index");
                                    XmlHelper.WriteAttribute(xmlDoc, "filename", normalColNode, "ColIndex");
                                    XmlHelper.WriteAttribute(xmlDoc, "PlaceHolder", normalColNode, "FormatType");
                                    // The file name is written as stored, with no path or
                                    // extension handling.
                                    XmlHelper.WriteNodeValue(normalColNode, fileInfo.FileName);
                                    colChildNode.AppendChild(normalColNode);

                                    normalColNode = xmlDoc.CreateElement("FY_ORIndex");
                                    XmlHelper.WriteAttribute(xmlDoc, "SecretLevel", normalColNode, "Index");
                                    XmlHelper.WriteAttribute(xmlDoc, "secrertlevel", normalColNode, "ColIndex");
                                    XmlHelper.WriteAttribute(xmlDoc, "RichText", normalColNode, "FormatType");
                                    XmlHelper.WriteNodeValue(normalColNode, "无密");
                                    colChildNode.AppendChild(normalColNode);

                                    colNode.AppendChild(colChildNode);
                                }
                            }
                        }
                    }

                    // The save must come before GenerateZqAttachment, which copies the file at
                    // destPath; run earlier, it would copy the previous contents.
                    xmlDoc.Save(destPath);
                    #region 随机复制证券附件
                    // An exception from the copy also reaches the catch, so the call returns false
                    // even though destPath has already been saved.
                    GenerateZqAttachment(currentProjectInfo, destPath);

                    #endregion
                    writeFlag = true;
                }

            }
            catch (Exception ex)
            {
                // The log receives the full exception text; the caller only gets the Message.
                LogHelper.WriteLog("生成数据文件出错：" + ex);
                errorMsg = ex.Message;
                return false;
            }
            return writeFlag;
        }
        /// <summary>
        /// 专业小项的开始序号
        /// </summary>
        public int ZzSumRowIdx(string tableId, ref int rowIdx)//是否已有
        {
            // The first call for a tableId registers it and returns rowIdx unchanged; each later
            // call for the same id adds 1 to rowIdx through the ref parameter and returns it. For
            // example, starting from 5 and passing the same variable, three calls for T return 5,
            // 6 and 7. Ids stay in the static list across instances and calls.
            if (!primKeyList.Contains(tableId))
            {
                primKeyList.Add(tableId);
            }
            else
            {
                rowIdx += 1;
            }
            return rowIdx;
        }

        /// <summary>
        /// 生成证券解析XML文件
        /// </summary>
        /// <param name="info">项目信息</param>
        /// <param name="savePath">保存路径</param>
        /// <param name="ValidInfoList">验证列表</param>
        /// <param name="currentDoc">压栈文件</param>
        /// <param name="templatePath">模板路径</param>
        /// <returns></returns>
        private string GenerateZqXml(BidderFileInfo info, string savePath, ThreadSafeObservableCollection<ValidateInfo> ValidInfoList, XElement currentDoc
                                         , string templatePath)
        {
            // Creates the folder for savePath when needed, then copies templatePath + "backup.xml"
            // over it, replacing an earlier copy. templatePath is used as a name prefix, not a
            // folder: "T/a" reads "T/abackup.xml".
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(savePath));
            File.Copy(templatePath + "backup.xml", savePath, true);
            // Stays empty unless the ExplainingSecurities node is found.
            string xmlDataContent = "";

            //生成证券解析
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(savePath);

            #region 证券解析
            string protocolname = "ExplainingSecurities";
            // Finds the first ExplainingSecurities element at any depth below a root element named
            // root. Without it the method returns an empty string, and the copied template stays
            // at savePath as it was copied.
            XmlNode node = xmlDoc.SelectSingleNode("root//" + protocolname + "[1]");
            if (node != null)
            {
                //1.创建XML文档对象
                XmlDocument temp_xmlDoc = new XmlDocument();
                //2.创建属性必须先创建一个根节点
                temp_xmlDoc.AppendChild(temp_xmlDoc.CreateXmlDeclaration("FY_ORIndex", "utf-8", ""));
                // The found element is deep-copied into a separate document, its attributes are
                // removed, and the copy becomes that document's root; the loaded template document
                // is never saved.
                XmlNode new_Node = (XmlNode)temp_xmlDoc.ImportNode(node, true);
                new_Node.Attributes.RemoveAll();
                temp_xmlDoc.AppendChild(new_Node);
                // Writes only the items whose rule has IsEvaluate "是", the complement of the items
                // GenerateFile writes into the data file.
                foreach (var baseInfo in info.ProjectInfoList)//大项
                {
                    ValidateInfo valid = ValidInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    if (valid == null || valid.IsEvaluate != "是") continue;
                    string nodePath = valid.XmlNodePath;
                    if (string.IsNullOrEmpty(nodePath)) continue;
                    // Paths are evaluated against the new document, whose root is the copied
                    // element. Items whose node is missing are skipped, and values are written as
                    // stored, with no date formatting.
                    XmlNode node_child = temp_xmlDoc.SelectSingleNode(nodePath);
                    if (node_child != null)
                    {
                        XmlHelper.WriteNodeValue(node_child, baseInfo.Value);
                    }
                }

                #region 陈述事项
                // protocolname is fixed above, so this block runs whenever the node was found.
                if (protocolname == "ExplainingSecurities")
                {
                    // Each list node that is found is emptied and refilled with one file element
                    // per source entry, numbered from 1. Every child FY_ORIndex carries fixed
                    // Index, ColIndex and FormatType texts and one field of the entry as its
                    // value.
                    XmlNode primarys = temp_xmlDoc.SelectSingleNode("所用主要技术资料核查情况");
                    if (primarys != null)
                    {
                        // Emptied even when the source list has no entries, so an empty list
                        // leaves an empty node.
                        primarys.InnerXml = string.Empty;
                        int count = 1;
                        // PrimaryEvaluateInfoList supplies six columns per row, in order:
                        // TitleNum, Content, PSYS, PSBZ, FileNodeNew and PSFF.
                        foreach (PrimaryEvaluateInfo primary in info.PrimaryEvaluateInfoList)
                        {
                            XmlNode cxsxChild = temp_xmlDoc.CreateElement("file");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString(), cxsxChild, "FY_RowIndex");
                            // The same count gives FY_RowIndex and the three-digit padded
                            // FY_ChapterIndex, for example 12 and "012".
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString().PadLeft(3, '0'), cxsxChild, "FY_ChapterIndex");
                            // count advances right after the row attributes, so the next file
                            // element gets the next number; the child columns do not use it.
                            count++;
                            XmlNode normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "ApplyDate", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "name", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TitleNum);
                            cxsxChild.AppendChild(normalChild);
                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FileName", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "detail", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.Content);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "SecretLevel", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "keysystems", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSYS);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "CheckTable", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "checktable", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSBZ);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "page", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.FileNodeNew);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PlaceHolder", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "placeholder", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSFF);
                            cxsxChild.AppendChild(normalChild);
                            // Each row is attached only after all its columns have been added to
                            // it.
                            primarys.AppendChild(cxsxChild);
                        }
                    }
                    // Same six-column layout, filled from SwbPrimaryEvaluateInfoList; only the
                    // ColIndex texts of the second and last columns differ in letter case.
                    primarys = temp_xmlDoc.SelectSingleNode("所用顾问系统技术资料核查情况");
                    if (primarys != null)
                    {
                        // Emptied whether or not SwbPrimaryEvaluateInfoList has entries.
                        primarys.InnerXml = string.Empty;
                        int count = 1;
                        foreach (PrimaryEvaluateInfo primary in info.SwbPrimaryEvaluateInfoList)
                        {
                            XmlNode cxsxChild = temp_xmlDoc.CreateElement("file");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString(), cxsxChild, "FY_RowIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString().PadLeft(3, '0'), cxsxChild, "FY_ChapterIndex");
                            count++;
                            XmlNode normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "ApplyDate", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "name", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TitleNum);
                            cxsxChild.AppendChild(normalChild);
                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FileName", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "Detail", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.Content);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "SecretLevel", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "keysystems", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSYS);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "CheckTable", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "checktable", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSBZ);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "page", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.FileNodeNew);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PlaceHolder", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "Placeholder", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSFF);
                            cxsxChild.AppendChild(normalChild);
                            primarys.AppendChild(cxsxChild);
                        }
                    }

                    // Filled from TechArticlesListSwb with nine columns: TitleNum, Name, PSYS,
                    // ScoreLow, ScoreHeight, Title, PsysMinScore, PsysMaxScore and FileNodeNew.
                    primarys = temp_xmlDoc.SelectSingleNode("标准评审核查项情况");
                    if (primarys != null)
                    {
                        primarys.InnerXml = string.Empty;
                        int count = 1;
                        foreach (TechReviewArticles primary in info.TechArticlesListSwb)
                        {
                            XmlNode cxsxChild = temp_xmlDoc.CreateElement("file");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString(), cxsxChild, "FY_RowIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString().PadLeft(3, '0'), cxsxChild, "FY_ChapterIndex");
                            count++;
                            XmlNode normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "ApplyDate", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "name", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TitleNum);
                            cxsxChild.AppendChild(normalChild);
                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FileName", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "BZPSH", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.Name);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "SecretLevel", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "keysystems", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSYS);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "CheckTable", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "low", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.ScoreLow);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "high", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.ScoreHeight);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PlaceHolder", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "page", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            // In this list the Title column carries the ColIndex text "page", the
                            // same text as the final FileNodeNew column.
                            XmlHelper.WriteNodeValue(normalChild, primary.Title);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "QYYNJG", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "qyyjjg", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PsysMinScore);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "QYQGBF", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "qyqgbf", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PsysMaxScore);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "page", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.FileNodeNew);
                            cxsxChild.AppendChild(normalChild);
                            primarys.AppendChild(cxsxChild);
                        }
                    }
                    // Filled from the TechArticlesList entries whose Group is "FileName", with the
                    // same nine fields as the previous list; the Name and Title columns use
                    // different ColIndex texts.
                    primarys = temp_xmlDoc.SelectSingleNode("所用标准评审核查项情况");
                    if (primarys != null)
                    {
                        primarys.InnerXml = string.Empty;
                        int count = 1;
                        // Entries are filtered by exact Group text; other entries are left out
                        // without creating gaps in the numbering.
                        foreach (TechReviewArticles primary in info.TechArticlesList.Where(a => a.Group == "FileName"))
                        {
                            XmlNode cxsxChild = temp_xmlDoc.CreateElement("file");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString(), cxsxChild, "FY_RowIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString().PadLeft(3, '0'), cxsxChild, "FY_ChapterIndex");
                            count++;
                            XmlNode normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "ApplyDate", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "name", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TitleNum);
                            cxsxChild.AppendChild(normalChild);
                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FileName", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "BZMJZB", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.Name);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "SecretLevel", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "keysystems", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PSYS);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "CheckTable", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "low", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.ScoreLow);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "high", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.ScoreHeight);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PlaceHolder", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "title", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.Title);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "QYYNJG", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "qyyjjg", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PsysMinScore);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "QYQGBF", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "qyqgbf", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.PsysMaxScore);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "page", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.FileNodeNew);
                            cxsxChild.AppendChild(normalChild);
                            primarys.AppendChild(cxsxChild);
                        }
                    }
                    primarys = temp_xmlDoc.SelectSingleNode("所用标准评审核查项情况");
                    if (primarys != null)
                    {
                        primarys.InnerXml = string.Empty;
                        int count = 1;
                        // Takes the TechArticlesList entries whose Group is "ApplyDate" and writes
                        // six columns per row: TitleNum, Name, Title, ScoreLow, ScoreHeight and
                        // FileNodeNew.
                        foreach (TechReviewArticles primary in info.TechArticlesList.Where(a => a.Group == "ApplyDate"))
                        {
                            XmlNode cxsxChild = temp_xmlDoc.CreateElement("file");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString(), cxsxChild, "FY_RowIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString().PadLeft(3, '0'), cxsxChild, "FY_ChapterIndex");
                            count++;
                            XmlNode normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "ApplyDate", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "name", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TitleNum);
                            cxsxChild.AppendChild(normalChild);
                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FileName", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "BZMTFWC", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.Name);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "SecretLevel", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "keysystems", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.Title);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "CheckTable", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "low", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.ScoreLow);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "high", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.ScoreHeight);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PlaceHolder", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "page", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.FileNodeNew);
                            cxsxChild.AppendChild(normalChild);
                            primarys.AppendChild(cxsxChild);
                        }
                    }
                    primarys = temp_xmlDoc.SelectSingleNode("标准评审核查项情况");
                    if (primarys != null)
                    {
                        primarys.InnerXml = string.Empty;
                        int count = 1;
                        // Rows come from the TabRows of the first ProjectTable whose Code is
                        // "1.6.0.0.BZPS". Each row's cells are read by fixed keys (Index, name,
                        // keyxt, 1, Height, title, QYYNJG, QYQGBF, page) and written as nine
                        // columns in that order.
                        foreach (ProjectSpecializedRowInfo primary in info.ProjectTableList.FirstOrDefault(a => a.Code == "1.6.0.0.BZPS").TabRows)
                        {
                            XmlNode cxsxChild = temp_xmlDoc.CreateElement("file");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString(), cxsxChild, "FY_RowIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, count.ToString().PadLeft(3, '0'), cxsxChild, "FY_ChapterIndex");
                            count++;
                            XmlNode normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "ApplyDate", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "name", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            // Each column writes the Value of the cell found under its key.
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["Index"].Value);
                            cxsxChild.AppendChild(normalChild);
                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FileName", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "name", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["name"].Value);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "SecretLevel", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "keysystems", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["keyxt"].Value);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "CheckTable", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "low", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["1"].Value);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "high", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["Height"].Value);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PlaceHolder", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "title", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["title"].Value);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "QYYNJG", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "qyyjjg", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["QYYNJG"].Value);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "QYQGBF", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "qyqgbf", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["QYQGBF"].Value);
                            cxsxChild.AppendChild(normalChild);

                            normalChild = temp_xmlDoc.CreateElement("FY_ORIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "PageNumber", normalChild, "Index");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "page", normalChild, "ColIndex");
                            XmlHelper.WriteAttribute(temp_xmlDoc, "FormatType", normalChild, "FormatType");
                            XmlHelper.WriteNodeValue(normalChild, primary.TabRows["page"].Value);
                            cxsxChild.AppendChild(normalChild);
                            primarys.AppendChild(cxsxChild);
                        }
                    }

                }
                #endregion
                // The generated document replaces the template copy at savePath, so the working
                // file and the returned markup match.
                temp_xmlDoc.Save(savePath);
                // The full markup of the generated document, not just the root's content, is what
                // GenerateFile stores in its node.
                xmlDataContent = temp_xmlDoc.InnerXml;
            }
            #endregion

            // Empty string when the template lacked the node; the caller writes it in the same
            // way.
            return xmlDataContent;
        }

        /// <summary>
        /// The config element at a '/'-separated path of element names under the config root, or
        /// null when any step is missing (names are compared as text, so none is parsed as a name).
        /// </summary>
        private static XElement ConfigPathElement(XElement config, string path)
        {
            // For example, path "a/b" gives the first child of config named a, then the first
            // child of that element named b. Once a step finds nothing, the ?. carries null
            // through the remaining steps. Only LocalName is compared, so namespaces play no part.
            return path.Split('/').Aggregate(config, (element, name) => element?.Elements().FirstOrDefault(x => x.Name.LocalName == name));
        }

        /// <summary>
        /// 复制证券附件模板文件，并写入对应的项目信息
        /// </summary>
        /// <param name="info">标准项目信息</param>
        /// <param name="templatePath">标准项目模板XML路径</param>
        private void GenerateZqAttachment(BidderFileInfo info, string templatePath)
        {
            // GenerateFile passes destPath as templatePath, so the data file it has just saved is
            // the source. The copy goes to a per-project path in the Data folder; for example,
            // ProjectID P7 gives BaseDirectory + "Data/temp_zq_P7xml".
            string txmCopyToSavePath = AppDomain.CurrentDomain.BaseDirectory + "Data/temp_zq_" + info.ProjectID + "xml";

            Directory.CreateDirectory(Path.GetDirectoryName(txmCopyToSavePath));
            // Overwrite is on, so each call replaces the previous copy for the same project.
            File.Copy(templatePath, txmCopyToSavePath, true);
            XmlDocument xmlDocTxmFile = new XmlDocument();
            xmlDocTxmFile.Load(txmCopyToSavePath);

            // Visits every jsrancplc node under random/presuppose_lib/presupposeatt; when the
            // copied file has a different root, no node matches and the copy is saved unchanged.
            foreach (XmlNode node in xmlDocTxmFile.SelectNodes("random/presuppose_lib/presupposeatt/jsrancplc"))
            {

                // The attribute is looked up by the literal name "770". Its text is matched
                // against item Names, not Ids, and the node gets the first matching item's Value,
                // or null when none matches. Nodes without the attribute are left alone.
                XmlAttribute codeAttrib = node.Attributes["770"];
                if (codeAttrib != null)
                    XmlHelper.WriteNodeValue(node, info.ProjectInfoList.Where(x => x.Name == codeAttrib.Value).Select(x => x.Value).FirstOrDefault());
            }
            // Only the copy is saved; the data file at destPath is not changed here.
            xmlDocTxmFile.Save(txmCopyToSavePath);
        }
        #endregion

        #region 投标文件

        #region//写入数据文件
        /// <summary>
        /// Builds the bid data file in the same order as GenerateFile, without objlock and without
        /// the generated document or attachment copy. It adds a consortium default, a signature
        /// block and project-number nodes. When consortium bids are refused, it changes
        /// currentProjectInfo.ProjectInfoList itself, so the caller sees the added or reset item
        /// afterwards.
        /// </summary>
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath,
                                    XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList,
                                    ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null,
                                    ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Becomes true only after the save at the end succeeds.
            bool writeFlag = false;
            errorMsg = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // destPath must hold loadable XML, because it is both the starting document and
                // the output.
                xmlDoc.Load(destPath);
                XmlElement xmlElementRoot = xmlDoc.DocumentElement;
                //xml配置文件
                if (xElementConfig.Attribute("target") != null)
                {
                    string a = xElementConfig.Attribute("target").Value;
                }
                //公司名称
                string companyName = "";
                Assembly ass = Assembly.GetEntryAssembly();
                if (ass != null)
                {
                    object[] arr = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    // Same company-name lookup as GenerateFile, with an extra null check on the
                    // attribute array.
                    if (arr != null && arr.Length > 0)
                    {
                        companyName = ((AssemblyCompanyAttribute)arr[0]).Company;
                    }
                }

                // The same root attributes as GenerateFile, except the template version, which is
                // not written here.
                xmlElementRoot.SetAttribute("开发公司", companyName);
                xmlElementRoot.SetAttribute("计算机CPU序列号", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                xmlElementRoot.SetAttribute("计算机网卡地址", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                xmlElementRoot.SetAttribute("计算机硬盘序列号", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                xmlElementRoot.SetAttribute("导出日期", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                #region 判断是否拒绝联合体时导入默认值“否”
                // When the project does not accept consortiums, the item for the rule named
                // isRefuseConsortium is forced to "0". It runs before the item loop so the value
                // is written with the other items.
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    ProjectNumberInfo info = new ProjectNumberInfo();
                    info.Name = "isRefuseConsortium";
                    // The rule is found by Name, but an existing item is matched by that rule's
                    // Id.
                    ValidateInfo valid = validInfoList.FirstOrDefault(v => v.Name == info.Name);
                    ProjectNumberInfo existed = currentProjectInfo.ProjectInfoList.Where(a => a.Id == valid.Id).FirstOrDefault();
                    if (existed == null)
                    {
                        info.Id = valid.Id;
                        info.Value = "0";
                        // The new item carries only Id, Name and Value; the loop below finds its
                        // rule by Id, so it is written like any stored item.
                        currentProjectInfo.ProjectInfoList.Add(info);
                    }
                    else
                    {
                        // An existing item keeps its other fields and only gets the value "0".
                        existed.Value = "0";
                    }
                }
                #endregion

                //先处理大项公共信息
                foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    // Follows the same rules as the item loop in GenerateFile, except for how the
                    // node is found.
                    ValidateInfo valid = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    if (valid == null || valid.IsEvaluate == "是") continue;
                    string nodePath = valid.XmlNodePath;
                    if (string.IsNullOrEmpty(nodePath)) continue;
                    // The node must already exist: it is found with SelectSingleNode from the
                    // document node, not through XmlHelper.MakeXPath, so a path absent from the
                    // file skips the item.
                    XmlNode node = xmlDoc.SelectSingleNode(nodePath);
                    if (node == null) continue;
                    if (!string.IsNullOrEmpty(valid.LinkID) && baseInfo.IsHide && (valid.Type != "整数型:(Int)" || valid.XmlSaveType == "输出"))
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(baseInfo.Value))
                    {
                        XmlHelper.WriteNodeValue(node, baseInfo.Value);
                        continue;
                    }
                    // As in GenerateFile: the exact type writes date only, longer types containing
                    // that text write date and time, and text Convert.ToDateTime cannot parse
                    // fails the call.
                    if (valid.Type.Contains("日期:(DateTime)"))
                    {
                        string time = "";
                        if (valid.Type == "日期:(DateTime)")
                        {
                            time = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            time = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        XmlHelper.WriteNodeValue(node, time);
                    }
                    else
                    {
                        XmlHelper.WriteNodeValue(node, baseInfo.Value);
                    }
                }
                //处理小项
                int orNum = 0;
                string oldId = "";
                string oldPid = "";
                // Local list, separate from the static field, tracking which targets have been
                // emptied in this call.
                List<string> primKeyList = new List<string>();
                int chapterNum = 1;
                string oldTableCode = "";
                foreach (ProjectTable project in currentProjectInfo.ProjectTableList)
                {
                    XElement xelRule = xElementConfig.Elements("table").Elements("row").FirstOrDefault(t => t.Attribute("name") != null && t.Attribute("name").Value == project.Id);
                    if (xelRule == null || xelRule.Attribute("target") == null || string.IsNullOrEmpty(xelRule.Attribute("target").Value)) continue;
                    string table = xelRule.Attribute("target").Value;
                    //找到或创建文件节点
                    XmlNode nodeTable = xmlDoc.SelectSingleNode(table);
                    if (nodeTable == null)
                    {
                        nodeTable = xmlDoc.CreateElement(project.Name);
                    }
                    // As in GenerateFile, a target is emptied only the first time it appears in
                    // this call, so later projects with the same target append to it.
                    if (!primKeyList.Contains(table))
                    {
                        nodeTable.InnerXml = "";
                        primKeyList.Add(table);
                    }
                    //重新计算序号
                    if (!project.IsOr || oldTableCode != project.Code)
                    {
                        // Same restart rule as GenerateFile: numbering continues only across
                        // consecutive IsOr projects that share a Code.
                        chapterNum = 1;
                    }
                    oldTableCode = project.Code;
                    if (project.TabRows != null)
                    {
                        foreach (ProjectSpecializedRowInfo rowInfo in project.TabRows)//单行
                        {
                            // Looked up for each row by project.Id, as in GenerateFile, so a
                            // project with rows needs a matching entry.
                            TableValidate tableValid = validTableList.FirstOrDefault(t => t.Id == project.Id);
                            XmlNode nodeTableRow = xmlDoc.CreateElement(tableValid.XmlRowName);
                            XmlHelper.WriteAttribute(xmlDoc, chapterNum.ToString(), nodeTableRow, "FY_RowIndex");
                            string chapterNumOr = CheckAndGenerateUtil.GetJGCode(chapterNum);
                            XmlHelper.WriteAttribute(xmlDoc, chapterNumOr, nodeTableRow, "FY_ChapterIndex");

                            #region 每行每列
                            if (rowInfo.TabRows != null)
                            {
                                // Counts only written cells, so dropped cells do not leave gaps in
                                // Index or ColIndex.
                                int columnIndex = 1;
                                foreach (KeyValuePair<string, ProjectSpecializedInfo> columnInfo in rowInfo.TabRows)//单元格
                                {
                                    ValidateInfo validateInfo = validInfoList.FirstOrDefault(v => v.Id == columnInfo.Key);
                                    // Cells without a rule, with IsHide set or with no XmlNodePath
                                    // are dropped before any element is created.
                                    if (validateInfo == null || validateInfo.IsHide) continue;
                                    string columnNodePath = validateInfo.XmlNodePath;
                                    if (string.IsNullOrEmpty(columnNodePath)) continue;

                                    // The cell element is named by the rule's XmlNodePath. The
                                    // value branches match GenerateFile except for OutputFormat on
                                    // date-time cells and the collection case for empty values.
                                    XmlNode columnNode = xmlDoc.CreateElement(columnNodePath);

                                    #region 列对应数据
                                    if (validateInfo.TypeInword == "整数型:(Int)")
                                    {
                                        // As in GenerateFile, only "是" gives "是"; anything else,
                                        // including a missing value, gives "0".
                                        bool bolValue = (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "是");
                                        XmlHelper.WriteNodeValue(columnNode, bolValue ? "是" : "0");
                                    }
                                    else if (project.IsOr && validateInfo.Identity == "是")
                                    {
                                        // The identity column of an 'or' table repeats the row's
                                        // running number.
                                        XmlHelper.WriteNodeValue(columnNode, chapterNum.ToString());
                                    }
                                    else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                    {
                                        if (validateInfo.Type == "日期:(DateTime)" && DateTime.TryParse(columnInfo.Value.Value, out var dateValue))
                                        {
                                            XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd"));
                                        }
                                        else if (validateInfo.Type == "日期时间:(DateTime)" && DateTime.TryParse(columnInfo.Value.Value, out dateValue))
                                        {
                                            // A non-empty OutputFormat is used as a custom
                                            // DateTime format string; for example, "yyyy" writes
                                            // only the year. Otherwise the default date-and-time
                                            // pattern applies.
                                            if (!string.IsNullOrEmpty(validateInfo.OutputFormat))
                                            {
                                                XmlHelper.WriteNodeValue(columnNode, dateValue.ToString(validateInfo.OutputFormat));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                        }
                                        else if (validateInfo.Type == "时间:(Time)" && DateTime.TryParse(columnInfo.Value.Value, out dateValue))
                                        {
                                            // Time cells keep the full date-and-time pattern and
                                            // ignore OutputFormat.
                                            XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd HH:mm:ss"));
                                        }
                                        else
                                        {
                                            // Text that is not a date type, or that TryParse
                                            // rejects, is written as stored.
                                            XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                        }

                                    }
                                    else if (validateInfo.Type == "日期集合:(Collection所有日期格式数据)" || (validateInfo.InputValid ?? "").Contains("集合"))
                                    {
                                        // Other empty collection cells, and every other empty
                                        // cell, are left without text but still get the attributes
                                        // below.
                                        if (validateInfo.OutputFormat == "年")
                                        {
                                            //备选小项数量输出特殊处理，没有的话为0
                                            XmlHelper.WriteNodeValue(columnNode, "0");
                                        }
                                    }
                                    #endregion

                                    // Index and ColIndex follow the running column number, as in
                                    // GenerateFile.
                                    XmlHelper.WriteAttribute(xmlDoc, columnIndex.ToString(), columnNode, "Index");
                                    string columnIndexOr = CheckAndGenerateUtil.GetColumnCode(tableValid.Code, columnIndex);
                                    XmlHelper.WriteAttribute(xmlDoc, columnIndexOr, columnNode, "ColIndex");

                                    XmlHelper.WriteAttribute(xmlDoc, columnInfo.Value.Name, columnNode, tableValid.AttributeNameInXml);
                                    nodeTableRow.AppendChild(columnNode);
                                    columnIndex++;
                                }

                                #region 或的序号
                                // Same grouping rule as GenerateFile: orNum resets when PId
                                // changes and grows when the table Id changes, and the extra
                                // column takes the next Index.
                                if (tableValid.IsOr == "是")
                                {
                                    if (oldPid != tableValid.PId)
                                    {
                                        orNum = 0;
                                    }
                                    oldPid = tableValid.PId;
                                    if (oldId != tableValid.Id)
                                    {
                                        orNum++;
                                    }
                                    oldId = tableValid.Id;
                                    XmlNode xmlNodeOr = xmlDoc.CreateElement("FY_ORIndex");
                                    XmlHelper.WriteNodeValue(xmlNodeOr, orNum.ToString());
                                    XmlHelper.WriteAttribute(xmlDoc, columnIndex.ToString(), xmlNodeOr, "Index");
                                    string columnIndexOr = CheckAndGenerateUtil.GetColumnCode(tableValid.Code, columnIndex);
                                    XmlHelper.WriteAttribute(xmlDoc, columnIndexOr, xmlNodeOr, "ColIndex");
                                    // As in GenerateFile, the name attribute of this extra column
                                    // holds the literal text "AttributeName".
                                    XmlHelper.WriteAttribute(xmlDoc, "AttributeName", xmlNodeOr, tableValid.AttributeNameInXml);
                                    nodeTableRow.AppendChild(xmlNodeOr);
                                }
                                #endregion

                            }
                            #endregion

                            nodeTable.AppendChild(nodeTableRow);
                            // Advances once per row, whether or not the row had cells.
                            chapterNum++;
                        }


                    }
                }
                //落款
                XmlNode xmlNodeLocationInfo = xmlDoc.SelectSingleNode("落款信息/落款信息");
                // When the signature node exists, its children are replaced by a single file row
                // holding twelve FY_ORIndex columns with Index 1 to 12 in the order written below.
                // Each value is the first project item with the matching WordFieldName, so a
                // missing item passes null to WriteNodeValue.
                if (xmlNodeLocationInfo != null)
                {
                    xmlNodeLocationInfo.InnerXml = string.Empty;
                    int settingRowIndex = 1;
                    XmlNode settingChild = xmlDoc.CreateElement("file");
                    XmlHelper.WriteAttribute(xmlDoc, settingRowIndex.ToString(), settingChild, "FY_RowIndex");
                    // The only row gets FY_RowIndex 1 and the chapter code GetJGCode gives for 1.
                    string columnIndexOr = CheckAndGenerateUtil.GetJGCode(settingRowIndex);
                    XmlHelper.WriteAttribute(xmlDoc, columnIndexOr, settingChild, "FY_ChapterIndex");
                    XmlNode normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    // Company name from the item whose WordFieldName is FY_CompanyName, at Index
                    // 1.
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_CompanyName").Select(a => a.Value).FirstOrDefault());
                    int settingColumnIndex = 1;
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_CompanyName", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_DATE", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    // Only the two date columns are reparsed. A non-empty value goes through
                    // DateTime.Parse and is written as date only, so text that does not parse
                    // throws and fails the call. An empty or missing value leaves the column
                    // without text.
                    string signDate = currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_DATE").Select(a => a.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(signDate))
                    {
                        XmlHelper.WriteNodeValue(normalChild, DateTime.Parse(signDate).ToString("yyyy-MM-dd"));
                    }
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_PRINCIPLENAME", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    // The columns from here to OpenBidDate copy their item values as stored, with
                    // no parsing; even OpenBidDate is not reformatted.
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_PRINCIPLENAME").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_REALNAME", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_REALNAME").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_ADDRESS", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_ADDRESS").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_SectionNumber", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    // The same FY_SectionNumber item is read again below and written into the
                    // project-number nodes.
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_SectionNumber").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_LINKMAN", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_LINKMAN").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_PhoneNum", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_PhoneNum").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_PostCode", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_PostCode").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "OpenBidPerson", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "OpenBidPerson").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "OpenBidDate", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    XmlHelper.WriteNodeValue(normalChild, currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "OpenBidDate").Select(a => a.Value).FirstOrDefault());
                    settingChild.AppendChild(normalChild);
                    settingColumnIndex++;

                    normalChild = xmlDoc.CreateElement("FY_ORIndex");
                    XmlHelper.WriteAttribute(xmlDoc, settingColumnIndex.ToString(), normalChild, "Index");
                    XmlHelper.WriteAttribute(xmlDoc, "FY_DateSet", normalChild, "ColIndex");
                    XmlHelper.WriteAttribute(xmlDoc, "FormatType", normalChild, "FormatType");
                    // Same date handling as FY_DATE: reparsed and written as date only when
                    // present.
                    string dateSet = currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_DateSet").Select(a => a.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(dateSet))
                    {
                        XmlHelper.WriteNodeValue(normalChild, DateTime.Parse(dateSet).ToString("yyyy-MM-dd"));
                    }
                    settingChild.AppendChild(normalChild);
                    // The single row is attached only after all twelve columns are in it.
                    xmlNodeLocationInfo.AppendChild(settingChild);
                }

                //保存项目编号到节点
                var sectionNumber = currentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == "FY_SectionNumber").Select(a => a.Value).FirstOrDefault();
                foreach (XmlNode nodeItem in xmlDoc.SelectNodes("投标文件相关数据/项目编号"))
                {
                    // 选择项 is looked up as a direct child of each 项目编号 node; when present it gets
                    // the value, otherwise a new FY_ORIndex child carrying the value is appended.
                    XmlNode nodeProNumber = nodeItem.SelectSingleNode("选择项");
                    if (nodeProNumber != null)
                    {
                        XmlHelper.WriteNodeValue(nodeProNumber, sectionNumber);
                    }
                    else
                    {
                        XmlElement xmlElementProNumber = xmlDoc.CreateElement("FY_ORIndex");
                        XmlHelper.WriteAttribute(xmlDoc, "CheckTable", xmlElementProNumber, "Index");
                        XmlHelper.WriteAttribute(xmlDoc, "ItemNumber", xmlElementProNumber, "ColIndex");
                        XmlHelper.WriteAttribute(xmlDoc, "FormatType", xmlElementProNumber, "FormatType");
                        XmlHelper.WriteNodeValue(xmlElementProNumber, sectionNumber);
                        nodeItem.AppendChild(xmlElementProNumber);
                    }
                }
                // Same update for each SubItemNumber node, using its SubItemValue child or a new
                // FY_ORIndex child.
                foreach (XmlNode nodeItem in xmlDoc.SelectNodes("SubItemNumber"))
                {
                    XmlNode nodeProNumber = nodeItem.SelectSingleNode("SubItemValue");
                    if (nodeProNumber != null)
                    {
                        XmlHelper.WriteNodeValue(nodeProNumber, sectionNumber);
                    }
                    else
                    {
                        XmlElement xmlElementProNumber = xmlDoc.CreateElement("FY_ORIndex");
                        XmlHelper.WriteAttribute(xmlDoc, "SubItemTitle", xmlElementProNumber, "Index");
                        XmlHelper.WriteAttribute(xmlDoc, "subitemnumber", xmlElementProNumber, "ColIndex");
                        XmlHelper.WriteAttribute(xmlDoc, "FormatType", xmlElementProNumber, "FormatType");
                        XmlHelper.WriteNodeValue(xmlElementProNumber, sectionNumber);
                        nodeItem.AppendChild(xmlElementProNumber);
                    }
                }

                //附件列表
                XmlNode colNode = xmlDoc.SelectSingleNode("附件列表/附件");
                // Same attachment list as in GenerateFile: emptied whenever the node exists, then
                // one three-column file element per Technology attachment.
                if (colNode != null)
                {
                    colNode.InnerXml = string.Empty;
                    if (currentProjectInfo.AttachmentFileInfoList != null)
                    {
                        if (currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int fileCount = 1;
                            foreach (AttachmentFileInfo fileInfo in currentProjectInfo.AttachmentFileInfoList.Where(a => a.FileType == AttachmentType.Technology))
                            {
                                XmlNode colChildNode = xmlDoc.CreateElement("file");
                                XmlHelper.WriteAttribute(xmlDoc, fileCount.ToString(), colChildNode, "FY_RowIndex");
                                // Three-digit padding that never cuts longer numbers, as in
                                // GenerateFile.
                                XmlHelper.WriteAttribute(xmlDoc, fileCount.ToString().PadLeft(3, '0'), colChildNode, "FY_ChapterIndex");
                                XmlNode normalColNode = xmlDoc.CreateElement("FY_ORIndex");
                                XmlHelper.WriteAttribute(xmlDoc, "ApplyDate", normalColNode, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "Applydate", normalColNode, "ColIndex");
                                XmlHelper.WriteAttribute(xmlDoc, "Format", normalColNode, "FormatType");
                                XmlHelper.WriteNodeValue(normalColNode, fileCount.ToString());
                                colChildNode.AppendChild(normalColNode);
                                // Advanced after the first column, so the row attributes and first
                                // column share one number.
                                fileCount++;
                                normalColNode = xmlDoc.CreateElement("FY_ORIndex");
                                XmlHelper.WriteAttribute(xmlDoc, "FileName", normalColNode, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "filename", normalColNode, "ColIndex");
                                XmlHelper.WriteAttribute(xmlDoc, "PlaceHolder", normalColNode, "FormatType");
                                XmlHelper.WriteNodeValue(normalColNode, fileInfo.FileName);
                                colChildNode.AppendChild(normalColNode);

                                normalColNode = xmlDoc.CreateElement("FY_ORIndex");
                                XmlHelper.WriteAttribute(xmlDoc, "SecretLevel", normalColNode, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "secrertlevel", normalColNode, "ColIndex");
                                XmlHelper.WriteAttribute(xmlDoc, "RichText", normalColNode, "FormatType");
                                XmlHelper.WriteNodeValue(normalColNode, "无密");
                                colChildNode.AppendChild(normalColNode);

                                colNode.AppendChild(colChildNode);
                            }
                        }
                    }
                }

                // Saved back to the file it was loaded from; nothing else is written to disk by
                // this method.
                xmlDoc.Save(destPath);
                writeFlag = true;
            }
            catch (Exception ex)
            {
                // errorMsg gets only the exception message; the log line carries the full
                // exception.
                errorMsg = ex.Message;
                LogHelper.WriteLog("生成数据文件新版出错：" + ex);
                return false;
            }
            return writeFlag;

        }
        #endregion

        #endregion
    }
}
