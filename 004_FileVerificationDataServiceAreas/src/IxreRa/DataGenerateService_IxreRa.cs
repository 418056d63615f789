/*
 * Fills an existing XML data file at destPath with the contents of a BidderFileInfo and saves it
 * back, in two variants: GenerateFile and GenerateFileBid. Both load the document and stamp the
 * root with product, company, hardware and timestamp attributes. They then write basic project
 * values to the XPaths held in ValidateInfo entries, rebuild each configured table as numbered row
 * and cell elements, rebuild the local attachment list and save. GenerateFile also runs under a
 * static lock, builds a separate evaluation XML from a template through GenerateEvaluateXml, fills
 * several section nodes, and afterwards writes a code file through GenerateConfigCodeXml.
 * CreateRowNode and AppendColumn build the shared "ProjectPerformance" row and "CurrnetLine" cell
 * shape, and any exception is logged and reported as false with errorMsg set.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using System;
using FileVerification.Model;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa;

namespace FileVerification.DataService.Areas.IxreRa
{
    /// <summary>
    /// 生成数据文件
    /// </summary>
    public class DataGenerateService_IxreRa : IDataGenerateService
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance; GenerateFile calls are
        /// serialized across the whole process even when they target different destPath values,
        /// while GenerateFileBid does not take this lock.
        /// </summary>
        private static object objlock = new object();
        /// <summary>
        /// Returns true only after the data file at destPath and the code file have both been
        /// saved. It returns false with an empty errorMsg when the loaded document has no root, and
        /// false with the exception message on any failure. validTableList is looked up for every
        /// dynamic row, so it must be supplied and hold an entry for each table id that has rows.
        /// </summary>
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false until every step inside the lock has finished, so the early return below
            // yields false without any message.
            bool result = false;
            errorMsg = string.Empty;

            try
            {
                // The lock covers the whole sequence from load through the code-file write, so two
                // concurrent calls cannot interleave reads and writes of the data, evaluation and
                // code files.
                lock (objlock)
                {
                    XmlDocument xdoc = new XmlDocument();
                    // Load throws on a missing or malformed file; the catch below turns that into
                    // a false result carrying the exception message.
                    xdoc.Load(destPath);
                    XmlElement xroot = xdoc.DocumentElement;
                    if (xroot == null)
                    {
                        return result;
                    }
                    //检测项目配置文件产品名称和版本号
                    string confprotName = xElementConfig.Attribute("ProductName") == null ? "" : xElementConfig.Attribute("ProductName").Value;
                    string confprotVersion = xElementConfig.Attribute("ProductVersion") == null ? "" : xElementConfig.Attribute("ProductVersion").Value;
                    confprotVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();

                    string companyName = "";
                    // The company name stays empty when there is no entry assembly or when it
                    // carries no AssemblyCompanyAttribute; only the first attribute found is used.
                    System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetEntryAssembly();
                    if (myAssembly != null)
                    {
                        object[] objAttrs = myAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                        if (objAttrs.Length > 0)
                        {
                            companyName = ((System.Reflection.AssemblyCompanyAttribute)objAttrs[0]).Company;
                        }
                    }

                    //设置检测版本号
                    if (!string.IsNullOrEmpty(confprotName))
                    {
                        // ProductName is only overwritten when the config supplies a non-empty
                        // value; otherwise whatever the template already holds is kept.
                        xroot.SetAttribute("ProductName", confprotName);
                    }
                    // ProductCompany is always written, even as an empty string, so a template
                    // value is replaced on every run.
                    xroot.SetAttribute("ProductCompany", companyName);
                    // Each hardware value is read at call time from HardwareHelper and passed
                    // through XmlHelper.FormartXmlSpecString before it becomes an attribute value.
                    xroot.SetAttribute("DeviceLicenseCode", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xroot.SetAttribute("DeviceMacAddress", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xroot.SetAttribute("DiskCode", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Local time with a zero-padded 24-hour clock, so each run replaces the
                    // previous stamp.
                    xroot.SetAttribute("SetFileDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    //项目基本信息
                    foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                    {
                        // Values are matched to their validation entry by Id. Entries whose
                        // IsEvaluate is "0" are skipped here because GenerateEvaluateXml writes
                        // exactly those into the evaluation document, so the two passes split the
                        // basic values between the two files.
                        ValidateInfo ele = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                        if (ele != null && ele.IsEvaluate != "0")
                        {
                            string dbXpath = ele.XmlNodePath;
                            if (!string.IsNullOrEmpty(dbXpath))
                            {
                                // The node is obtained through XmlHelper.MakeXPath rather than
                                // SelectSingleNode, which GenerateFileBid uses and which only
                                // finds nodes already present; when the result is null the value
                                // is dropped.
                                XmlNode nd = XmlHelper.MakeXPath(xdoc, null, dbXpath);
                                if (nd != null)
                                {
                                    //修改存在隐藏项或保存数据类型是属性模式的，不能写入数据信息到Xml文档中
                                    if (string.IsNullOrEmpty(ele.LinkID) || (!baseInfo.IsHide) || (ele.Type == "折扣" || ele.XmlSaveType == XmlDataSaveType.SaveInfoToAttribute))
                                    {
                                        // An empty value is written as-is, which clears the node
                                        // and keeps Convert.ToDateTime from being called on an
                                        // empty string.
                                        if (string.IsNullOrEmpty(baseInfo.Value))
                                        {
                                            XmlHelper.WriteNodeValue(nd, baseInfo.Value);
                                        }
                                        else if (ele.Type.Contains("日期"))
                                        {
                                            // Only the exact type "日期" gets a date-only format;
                                            // any other type containing "日期", such as "短日期", gets
                                            // date and time. Convert.ToDateTime parses with the
                                            // current culture, and an unparsable value throws,
                                            // which aborts the whole generation with false.
                                            if (ele.Type == "日期")
                                            {
                                                XmlHelper.WriteNodeValue(nd, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(nd, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                        }
                                        else
                                        {
                                            XmlHelper.WriteNodeValue(nd, baseInfo.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //分包用的每行的节点数
                    int rowNumCount = 0;
                    string headIdRowNum = "";
                    string pIdRowNum = "";
                    int currentRowNum = 1;//计数
                    // XPaths whose entry node has already been cleared in this run. When several
                    // tables share one XPath, only the first clears it and the later ones append
                    // their rows after it.
                    List<string> allreadySetxpath = new List<string>();

                    // Row number within a group of tables; it becomes the id attribute of each row
                    // and feeds CheckAndGenerateUtil.GetJGCode for the code attribute.
                    int jgCode = 1;//结构代码
                    string jgIndex = "";//机构索引内
                    //表格
                    foreach (ProjectTable tableInfo in currentProjectInfo.ProjectTableList)
                    {
                        // A table is looked up in the config by its id attribute, and a table with
                        // no config entry or an empty XPath is skipped entirely, rows and counters
                        // included.
                        XElement id = xElementConfig.Elements("ProjectTables").Elements("ProjectTable").FirstOrDefault(t => t.Attribute("id") != null && t.Attribute("id").Value == tableInfo.Id);
                        if (id != null && id.Attribute("XPath") != null && !string.IsNullOrEmpty(id.Attribute("XPath").Value))
                        {
                            //复杂表入口节点
                            string xpath = id.Attribute("XPath").Value;
                            XmlNode XpathNode = xdoc.SelectSingleNode(xpath);
                            if (XpathNode == null)
                            {
                                // When the XPath does not resolve, a detached element named after
                                // the table is created; it is never inserted into xdoc, so rows
                                // built into it are not saved.
                                XpathNode = xdoc.CreateElement(tableInfo.Name);
                            }
                            //创建xml，修改可能是分包
                            if (allreadySetxpath.Contains(xpath) == false)
                            {
                                XpathNode.InnerXml = "";
                                allreadySetxpath.Add(xpath);
                            }
                            // Numbering restarts at 1 unless the table is an IsOr table with the
                            // same Code as the previous configured table. For example, IsOr tables
                            // A and B both with code X and two rows each give ids 1, 2, 3, 4; if B
                            // had code Y its rows would be 1, 2 again.
                            if (tableInfo.IsOr == false || jgIndex != tableInfo.Code)
                            {
                                jgCode = 1;
                            }
                            jgIndex = tableInfo.Code;

                            //动态行
                            if (tableInfo.TabRows != null)
                            {
                                foreach (ProjectSpecializedRowInfo rowInfo in tableInfo.TabRows)
                                {
                                    // The same TableValidate is found for every row of this table;
                                    // it supplies the row element name, the column code base, the
                                    // extra attribute name and the counter settings.
                                    TableValidate tabvalid = validTableList.FirstOrDefault(t => t.Id == tableInfo.Id);
                                    XmlNode RootNode = xdoc.CreateElement(tabvalid.XmlRowName);
                                    XmlHelper.WriteAttribute(xdoc, jgCode.ToString(), RootNode, XmlDataNodeAttributeName.id);

                                    string jgName = CheckAndGenerateUtil.GetJGCode(jgCode);
                                    //动态表格Id
                                    XmlHelper.WriteAttribute(xdoc, jgName, RootNode, XmlDataNodeAttributeName.code);
                                    //剩余内容单元格
                                    if (rowInfo.TabRows != null)
                                    {
                                        // The column position advances only when a cell is
                                        // actually written, so v attributes stay contiguous. For
                                        // example, a hidden second column makes the third column
                                        // v="2".
                                        int currentColumn = 1;
                                        foreach (KeyValuePair<string, ProjectSpecializedInfo> columnInfo in rowInfo.TabRows)
                                        {
                                            // Cells are matched to their validation entry by the
                                            // dictionary key and are emitted in the dictionary's
                                            // enumeration order. Keys with no entry, or whose
                                            // entry is hidden, produce no element.
                                            ValidateInfo RowValidInfo = validInfoList.FirstOrDefault(v => v.Id == columnInfo.Key);
                                            if (RowValidInfo != null && !(RowValidInfo.IsHide))
                                            {
                                                string attrName = RowValidInfo.XmlNodePath;
                                                if (!string.IsNullOrEmpty(attrName))
                                                {
                                                    XmlNode columnNode = xdoc.CreateElement(attrName);

                                                    // The column code is derived from the table's code
                                                    // and the cell's written position, so it shifts
                                                    // together with v when columns are skipped.
                                                    string LIgetTB_XZ = CheckAndGenerateUtil.GetColumnCode(tabvalid.Code, currentColumn);

                                                    // A checkbox is selected only when its value is
                                                    // "true" in any letter case; null, empty or any
                                                    // other text writes ChooseFalse.
                                                    if (RowValidInfo.TypeInword == WordSaveCellType.KFCheckBox)
                                                    {
                                                        //复选框选择状态就是"\\编写系统_√√"；未选择状态是"编写系统_√□"
                                                        bool isSelect = (columnInfo.Value != null) && (!string.IsNullOrEmpty(columnInfo.Value.Value)) && (columnInfo.Value.Value.ToLower() == "true");
                                                        XmlHelper.WriteNodeValue(columnNode, isSelect ? CommonDataConvert.ChooseTrue : CommonDataConvert.ChooseFalse);
                                                    }
                                                    else if ((tableInfo.IsOr == true) && (RowValidInfo.Identity == "1"))
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, jgCode.ToString());
                                                    }
                                                    else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                                    {
                                                        DateTime howdate;
                                                        // Values that fail TryParse fall through to the
                                                        // raw-text branch, so an unparsable date is stored
                                                        // unchanged rather than failing the run; "短日期" gets
                                                        // the same full date-time format as "时间" here.
                                                        if (RowValidInfo.Type == "日期" && DateTime.TryParse(columnInfo.Value.Value, out howdate))
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, howdate.ToString("yyyy-MM-dd"));
                                                        }
                                                        else if (RowValidInfo.Type == "时间" && DateTime.TryParse(columnInfo.Value.Value, out howdate))
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, howdate.ToString("yyyy-MM-dd HH:mm:ss"));
                                                        }
                                                        else if (RowValidInfo.Type == "短日期" && DateTime.TryParse(columnInfo.Value.Value, out howdate))
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, howdate.ToString("yyyy-MM-dd HH:mm:ss"));
                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                                        }
                                                    }

                                                    // Every written cell gets its position as v, its
                                                    // column code, and an attribute named by
                                                    // AttributeNameInXml that holds the cell's Name, or
                                                    // an empty string when the cell value is null.
                                                    XmlHelper.WriteAttribute(xdoc, currentColumn.ToString(), columnNode, XmlDataNodeAttributeName.v);
                                                    XmlHelper.WriteAttribute(xdoc, LIgetTB_XZ, columnNode, XmlDataNodeAttributeName.code);

                                                    //修改保存节点问题
                                                    XmlHelper.WriteAttribute(xdoc, columnInfo.Value?.Name ?? string.Empty, columnNode, tabvalid.AttributeNameInXml);

                                                    RootNode.AppendChild(columnNode);
                                                    currentColumn = currentColumn + 1;
                                                }
                                            }
                                        }

                                        //给表格行增加个计数器
                                        if (tabvalid.IsOr == "true")
                                        {
                                            if (pIdRowNum != tabvalid.PId)
                                            {
                                                rowNumCount = 0;
                                            }
                                            pIdRowNum = tabvalid.PId;
                                            if (headIdRowNum != tabvalid.Id)
                                            {
                                                rowNumCount = rowNumCount + 1;
                                            }
                                            headIdRowNum = tabvalid.Id;

                                            // The counter cell is appended after the data cells
                                            // and takes the next free position as v. Its extra
                                            // attribute is the fixed text "NameKey" rather than a
                                            // cell name.
                                            XmlNode columnNode = xdoc.CreateElement("CurrnetLine");
                                            //动态表格增加计数器
                                            XmlHelper.WriteNodeValue(columnNode, rowNumCount.ToString());
                                            XmlHelper.WriteAttribute(xdoc, currentColumn.ToString(), columnNode, XmlDataNodeAttributeName.v);
                                            string LIgetTB_XZ2 = CheckAndGenerateUtil.GetColumnCode(tabvalid.Code, currentColumn);
                                            XmlHelper.WriteAttribute(xdoc, LIgetTB_XZ2, columnNode, XmlDataNodeAttributeName.code);
                                            //增加表格键显示名称
                                            XmlHelper.WriteAttribute(xdoc, "NameKey", columnNode, tabvalid.AttributeNameInXml);
                                            RootNode.AppendChild(columnNode);
                                        }
                                    }

                                    //加入XPath节点中
                                    XpathNode.AppendChild(RootNode);

                                    // jgCode rises once per row, including rows whose TabRows is
                                    // null, so the next row's id and code follow on even when a
                                    // row carried no cells.
                                    jgCode = jgCode + 1;
                                }
                            }

                            currentRowNum = currentRowNum + 1;
                        }
                    }

                    //生成ZZ主体内容范围
                    string zzContent = Env_IxreRa.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "技术规范书应答表", true);
                    CheckAndGenerateUtil.SetXmlContent(xdoc, "", zzContent);

                    //生成评审数据文件并写入
                    string evaluateXmlPath = AppDomain.CurrentDomain.BaseDirectory + "" + currentProjectInfo.ProjectID + "";
                    // GenerateEvaluateXml copies and fills the template, saves it at the path
                    // above and returns the document's InnerXml, or an empty string when the
                    // template root node is not found; that text is then written as the value of a
                    // node in the data file.
                    string evaluateXml = GenerateEvaluateXml(currentProjectInfo, evaluateXmlPath, validInfoList, xElementConfig, templateXmlPath);
                    XmlNode evaluateNode = xdoc.SelectSingleNode("");
                    if (evaluateNode != null)
                    {
                        XmlHelper.WriteNodeValue(evaluateNode, evaluateXml);
                    }

                    string bidType = currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "").Select(x => x.Value).FirstOrDefault();
                    if (bidType == "")
                    {
                        XmlNode typeNode = xdoc.SelectSingleNode("");
                        if (typeNode != null)
                        {
                            XmlHelper.WriteNodeValue(typeNode, "");
                        }
                        typeNode = xdoc.SelectSingleNode("");
                        if (typeNode != null)
                        {
                            XmlHelper.WriteNodeValue(typeNode, "");
                        }
                    }

                    // modeNode is fetched once, and its InnerXml picks the branch for the scope,
                    // note and performance sections below. It is dereferenced whenever any of
                    // those nodes is found, so it must resolve whenever they do.
                    XmlNode modeNode = xdoc.SelectSingleNode("");
                    XmlNode scopeNode = xdoc.SelectSingleNode("");
                    // FirstOrDefault yields null when no project item matches, and in that case
                    // the scope node is left untouched.
                    ProjectNumberInfo scopeInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "");
                    if (scopeNode != null && scopeInfo != null)
                    {
                        // Cleared first so that running again over the same data file replaces the
                        // content instead of appending to it.
                        scopeNode.InnerXml = string.Empty;
                        if (modeNode.InnerXml == "")
                        {
                            // InnerXml parses the text as markup, so the value is escaped first.
                            scopeNode.InnerXml = "" + System.Security.SecurityElement.Escape(scopeInfo.Value) + "";
                        }
                        else
                        {
                            // This branch differs from the one above by a line break placed before
                            // the escaped value.
                            scopeNode.InnerXml = "" + Environment.NewLine + "" + System.Security.SecurityElement.Escape(scopeInfo.Value) + "";
                        }
                    }

                    XmlNode noteNode = xdoc.SelectSingleNode("");
                    if (noteNode != null)
                    {
                        // The note node is cleared on every run. DefaultValue is assigned through
                        // InnerXml without escaping, so it is parsed as markup and must be a
                        // well-formed fragment, or the assignment throws; only the appended note
                        // value is escaped.
                        noteNode.InnerXml = string.Empty;
                        if (modeNode.InnerXml == "")
                        {
                            ProjectNumberInfo noteInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "");
                            string noteValue = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "")?.Value;
                            noteNode.InnerXml = noteInfo.DefaultValue + Environment.NewLine + "" + System.Security.SecurityElement.Escape(noteValue);
                        }
                        else
                        {
                            ProjectNumberInfo noteInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "");
                            string noteValue = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "")?.Value;
                            noteNode.InnerXml = noteInfo.DefaultValue + Environment.NewLine + "" + System.Security.SecurityElement.Escape(noteValue);
                        }
                    }

                    //业绩表
                    XmlNode performanceXpath = xdoc.SelectSingleNode("projectData/basicInfo/performanceInfo");
                    if (performanceXpath != null)
                    {
                        performanceXpath.InnerXml = string.Empty;
                        if (modeNode.InnerXml == "")
                        {
                            int performRowIndex = 1;
                            foreach (ProjectSpecializedRowInfo performRowInfo in currentProjectInfo.ProjectTableList.FirstOrDefault(t => t.Name == "业绩情况").TabRows)
                            {
                                //添加主节点
                                XmlNode childRowNode = xdoc.CreateElement("ProjectPerformance");
                                XmlHelper.WriteAttribute(xdoc, performRowIndex.ToString(), childRowNode, XmlDataNodeAttributeName.id);
                                // The code is the row index left-padded to three digits: row 7
                                // gives "007", row 12 gives "012", and row 1234 stays "1234"
                                // because PadLeft never truncates.
                                XmlHelper.WriteAttribute(xdoc, performRowIndex.ToString().PadLeft(3, '0'), childRowNode, XmlDataNodeAttributeName.code);
                                performRowIndex = performRowIndex + 1;

                                //项目序号
                                XmlNode childTRcolumunvalueNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "PerformanceSerialNumber", childTRcolumunvalueNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", childTRcolumunvalueNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "序号", childTRcolumunvalueNode, "name");
                                //单元格内容
                                XmlHelper.WriteNodeValue(childTRcolumunvalueNode, performRowInfo.TabRows["行-1"].Value);
                                //添加至主节点
                                childRowNode.AppendChild(childTRcolumunvalueNode);

                                //项目名称
                                childTRcolumunvalueNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "PerformanceProjectName", childTRcolumunvalueNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", childTRcolumunvalueNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "项目名称", childTRcolumunvalueNode, "name");
                                //单元格内容
                                XmlHelper.WriteNodeValue(childTRcolumunvalueNode, performRowInfo.TabRows["行-2"].Value);
                                //添加至主节点
                                childRowNode.AppendChild(childTRcolumunvalueNode);

                                //项目类型
                                childTRcolumunvalueNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "PerformanceProjectType", childTRcolumunvalueNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", childTRcolumunvalueNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "项目类型", childTRcolumunvalueNode, "name");
                                //单元格内容
                                XmlHelper.WriteNodeValue(childTRcolumunvalueNode, performRowInfo.TabRows["行-3"].Value);
                                //添加至主节点
                                childRowNode.AppendChild(childTRcolumunvalueNode);

                                //合同金额
                                childTRcolumunvalueNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "ContractAmount", childTRcolumunvalueNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", childTRcolumunvalueNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "合同金额", childTRcolumunvalueNode, "name");
                                //单元格内容
                                XmlHelper.WriteNodeValue(childTRcolumunvalueNode, performRowInfo.TabRows["行-4"].Value);
                                //添加至主节点
                                childRowNode.AppendChild(childTRcolumunvalueNode);

                                //完成日期
                                childTRcolumunvalueNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "CompletionDate", childTRcolumunvalueNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", childTRcolumunvalueNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "完成日期", childTRcolumunvalueNode, "name");
                                //单元格内容
                                XmlHelper.WriteNodeValue(childTRcolumunvalueNode, performRowInfo.TabRows["行-5"].Value);
                                //添加至主节点
                                childRowNode.AppendChild(childTRcolumunvalueNode);

                                // The finished row is attached only after all five cells have been
                                // added to it.
                                performanceXpath.AppendChild(childRowNode);
                            }
                        }
                    }

                    //另一业绩表
                    XmlNode secondPerformanceXpath = xdoc.SelectSingleNode("");
                    if (secondPerformanceXpath != null)
                    {
                        secondPerformanceXpath.InnerXml = string.Empty;
                        if (modeNode.InnerXml == "")
                        {
                            int secondRowIndex = 1;
                            foreach (ProjectSpecializedRowInfo performRowInfo in currentProjectInfo.ProjectTableList.FirstOrDefault(t => t.Name == "").TabRows)
                            {
                                XmlNode childRowNode = CreateRowNode(xdoc, secondRowIndex);
                                // The index advances once per source row, so the ids run 1, 2, 3
                                // in the table's row order.
                                secondRowIndex = secondRowIndex + 1;

                                AppendColumn(xdoc, childRowNode, "PerformanceSerialNumber", "", "序号", performRowInfo.TabRows[""].Value);
                                AppendColumn(xdoc, childRowNode, "PerformanceProjectName", "", "项目名称", performRowInfo.TabRows[""].Value);
                                AppendColumn(xdoc, childRowNode, "PerformanceProjectType", "", "项目类型", performRowInfo.TabRows[""].Value);
                                AppendColumn(xdoc, childRowNode, "ContractAmount", "", "合同金额", performRowInfo.TabRows[""].Value);
                                AppendColumn(xdoc, childRowNode, "CompletionDate", "", "完成日期", performRowInfo.TabRows[""].Value);

                                secondPerformanceXpath.AppendChild(childRowNode);
                            }
                        }
                    }

                    //删除旧的附件
                    XmlNode attachinfo = xdoc.SelectSingleNode("projectData/attachList");
                    if (attachinfo != null)
                    {
                        attachinfo.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int attachind = 1;
                            // Only attachments of type 本地附件 are listed; attachind counts just
                            // those, so ids and serial numbers stay contiguous even when other
                            // attachment types are interleaved.
                            foreach (Model.AttachmentFileInfo attach in currentProjectInfo.AttachmentFileInfoList.Where(a => a.FileType == AttachmentType.本地附件))
                            {
                                //增加主节点
                                XmlNode childRowNode = xdoc.CreateElement("ProjectPerformance");
                                XmlHelper.WriteAttribute(xdoc, attachind.ToString(), childRowNode, XmlDataNodeAttributeName.id);
                                // Same zero-padded three-digit code as the performance rows, for
                                // example "003" for the third listed attachment.
                                XmlHelper.WriteAttribute(xdoc, attachind.ToString().PadLeft(3, '0'), childRowNode, XmlDataNodeAttributeName.code);

                                //项目序号
                                XmlNode attachInfoNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "AttachIndex", attachInfoNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", attachInfoNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "序号", attachInfoNode, "name");
                                XmlHelper.WriteNodeValue(attachInfoNode, attachind.ToString());
                                childRowNode.AppendChild(attachInfoNode);
                                attachind = attachind + 1;

                                attachInfoNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "FileName", attachInfoNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", attachInfoNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "附件原名称", attachInfoNode, "name");
                                XmlHelper.WriteNodeValue(attachInfoNode, attach.FileName);
                                childRowNode.AppendChild(attachInfoNode);

                                attachInfoNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "FileExtension", attachInfoNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", attachInfoNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "附件扩展名", attachInfoNode, "name");
                                // The extension cell always holds the literal "jpeg"; it is not
                                // taken from the attachment's file name.
                                XmlHelper.WriteNodeValue(attachInfoNode, "jpeg");
                                childRowNode.AppendChild(attachInfoNode);

                                attachinfo.AppendChild(childRowNode);
                            }
                        }
                    }

                    //保存
                    xdoc.Save(destPath);
                    //生成编码文件
                    GenerateConfigCodeXml(currentProjectInfo, templateXmlPath);

                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The log receives the full exception text including its stack trace, while the
                // caller gets only ex.Message.
                LogHelper.WriteLog("生成编写系统数据文件错误:" + ex);
                errorMsg = ex.Message;
                return false;
            }

            return result;
        }

        /// <summary>
        /// 由模板生成评审数据文件，返回文件内容
        /// </summary>
        private string GenerateEvaluateXml(BidderFileInfo currentProjectInfo, string evaluateXmlPath, ThreadSafeObservableCollection<ValidateInfo> validInfoList, XElement xElementConfig, string templateXmlPath)
        {
            // The template is copied over any existing file at evaluateXmlPath, and the copy is
            // then loaded; the filled document is saved over the same path further down. When the
            // root node is not found, the plain copy stays on disk and the method returns an empty
            // string.
            File.Copy(templateXmlPath + "", evaluateXmlPath, true);
            string result = "";
            XmlDocument templateDoc = new XmlDocument();
            templateDoc.Load(evaluateXmlPath);
            XmlNode templateRoot = templateDoc.SelectSingleNode("");
            if (templateRoot != null)
            {
                XmlDocument xdoc = new XmlDocument();
                // The declaration is added before the root, because XmlDocument rejects an XML
                // declaration that is not the document's first node.
                xdoc.AppendChild(xdoc.CreateXmlDeclaration("1.0", "", ""));
                // A deep import copies the template root and its whole subtree into the new
                // document, and the root's attributes are then dropped, so only child content is
                // carried over.
                XmlNode rootNode = xdoc.ImportNode(templateRoot, true);
                rootNode.Attributes.RemoveAll();
                xdoc.AppendChild(rootNode);

                //项目基本信息
                foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    ValidateInfo ele = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    // The complement of GenerateFile's filter: only values whose entry has
                    // IsEvaluate "0" are written here. SelectSingleNode does not create nodes, so
                    // values whose path is absent from the template are dropped.
                    if (ele != null && ele.IsEvaluate == "0")
                    {
                        string dbXpath = ele.XmlNodePath;
                        if (!string.IsNullOrEmpty(dbXpath))
                        {
                            XmlNode nd = xdoc.SelectSingleNode(dbXpath);
                            if (nd != null)
                            {
                                XmlHelper.WriteNodeValue(nd, baseInfo.Value);
                            }
                        }
                    }
                }

                //初步评审
                XmlNode listNode = xdoc.SelectSingleNode("");
                if (listNode != null)
                {
                    // The list is emptied and refilled with one three-cell row per
                    // PrimaryEvaluateInfo, holding Content, TitleNum and PSYS in that order.
                    listNode.InnerXml = string.Empty;
                    int rowIndex = 1;
                    foreach (PrimaryEvaluateInfo evaluateInfo in currentProjectInfo.PrimaryEvaluateInfoList)
                    {
                        XmlNode rowNode = CreateRowNode(xdoc, rowIndex);
                        rowIndex = rowIndex + 1;
                        AppendColumn(xdoc, rowNode, "PerformanceSerialNumber", "", "", evaluateInfo.Content);
                        AppendColumn(xdoc, rowNode, "PerformanceProjectName", "", "", evaluateInfo.TitleNum);
                        AppendColumn(xdoc, rowNode, "PerformanceProjectType", "", "", evaluateInfo.PSYS);
                        listNode.AppendChild(rowNode);
                    }
                }

                string evaluateMode = currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "").Select(x => x.Value).FirstOrDefault();
                // ruleInfo is handed to PrepareArticle, which reads ruleInfo.Value, so a matching
                // project item must exist whenever any article reaches that call.
                ProjectNumberInfo ruleInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "");
                if (evaluateMode == "")
                {
                    //技术评审
                    listNode = xdoc.SelectSingleNode("");
                    if (listNode != null)
                    {
                        listNode.InnerXml = string.Empty;
                        int rowIndex = 1;
                        // Only articles in the matching Group are considered. rowIndex rises only
                        // for articles that PrepareArticle keeps, so numbering stays contiguous
                        // when some are skipped.
                        foreach (TechReviewArticles article in currentProjectInfo.TechArticlesList.Where(x => x.Group == "PerformanceSerialNumber"))
                        {
                            // PrepareArticle may rewrite article.Title in place, so the Title read
                            // for the cells below, and by any later user of the same article
                            // object, can differ from the input.
                            if (PrepareArticle(article, ruleInfo))
                            {
                                XmlNode rowNode = CreateRowNode(xdoc, rowIndex);
                                rowIndex = rowIndex + 1;
                                AppendColumn(xdoc, rowNode, "PerformanceSerialNumber", "", "", article.TitleNum);
                                AppendColumn(xdoc, rowNode, "PerformanceProjectName", "", "", article.Name);
                                // PSYS is shown when it is present and Title is used as the
                                // fallback when it is empty; the last column repeats Title in
                                // either case.
                                AppendColumn(xdoc, rowNode, "PerformanceProjectType", "", "", string.IsNullOrEmpty(article.PSYS) ? article.Title : article.PSYS);
                                AppendColumn(xdoc, rowNode, "ContractAmount", "", "", article.PsysMinScore);
                                AppendColumn(xdoc, rowNode, "CompletionDate", "", "", article.PsysMaxScore);
                                AppendColumn(xdoc, rowNode, "", "", "", article.Title);
                                listNode.AppendChild(rowNode);
                            }
                        }
                    }

                    //商务评审
                    listNode = xdoc.SelectSingleNode("");
                    if (listNode != null)
                    {
                        listNode.InnerXml = string.Empty;
                        int rowIndex = 1;
                        // Business articles come from TechArticlesListSwb. Their column order
                        // differs from the technical list: Title goes in the fourth column and the
                        // two scores follow it.
                        foreach (TechReviewArticles article in currentProjectInfo.TechArticlesListSwb.Where(x => x.Group == "PerformanceProjectName"))
                        {
                            if (PrepareArticle(article, ruleInfo))
                            {
                                XmlNode rowNode = CreateRowNode(xdoc, rowIndex);
                                rowIndex = rowIndex + 1;
                                AppendColumn(xdoc, rowNode, "PerformanceSerialNumber", "", "", article.TitleNum);
                                AppendColumn(xdoc, rowNode, "PerformanceProjectName", "", "", article.Name);
                                AppendColumn(xdoc, rowNode, "PerformanceProjectType", "", "", article.PSYS);
                                AppendColumn(xdoc, rowNode, "ContractAmount", "", "", article.Title);
                                AppendColumn(xdoc, rowNode, "CompletionDate", "", "", article.PsysMinScore);
                                AppendColumn(xdoc, rowNode, "", "", "", article.PsysMaxScore);
                                listNode.AppendChild(rowNode);
                            }
                        }
                    }
                }
                else if (evaluateMode == "")
                {
                    //技术评审
                    listNode = xdoc.SelectSingleNode("");
                    if (listNode != null)
                    {
                        listNode.InnerXml = string.Empty;
                        int rowIndex = 1;
                        // Same layout as the technical list in the first mode; only the Group
                        // value used for filtering differs.
                        foreach (TechReviewArticles article in currentProjectInfo.TechArticlesList.Where(x => x.Group == "PerformanceProjectType"))
                        {
                            if (PrepareArticle(article, ruleInfo))
                            {
                                XmlNode rowNode = CreateRowNode(xdoc, rowIndex);
                                rowIndex = rowIndex + 1;
                                AppendColumn(xdoc, rowNode, "PerformanceSerialNumber", "", "", article.TitleNum);
                                AppendColumn(xdoc, rowNode, "PerformanceProjectName", "", "", article.Name);
                                AppendColumn(xdoc, rowNode, "PerformanceProjectType", "", "", string.IsNullOrEmpty(article.PSYS) ? article.Title : article.PSYS);
                                AppendColumn(xdoc, rowNode, "ContractAmount", "", "", article.PsysMinScore);
                                AppendColumn(xdoc, rowNode, "CompletionDate", "", "", article.PsysMaxScore);
                                AppendColumn(xdoc, rowNode, "", "", "", article.Title);
                                listNode.AppendChild(rowNode);
                            }
                        }
                    }

                    //商务评审
                    listNode = xdoc.SelectSingleNode("");
                    if (listNode != null)
                    {
                        listNode.InnerXml = string.Empty;
                        int rowIndex = 1;
                        // In this mode business articles are not passed through PrepareArticle, so
                        // every article in the group is written and none has its Title rewritten,
                        // with Title placed in the last column.
                        foreach (TechReviewArticles article in currentProjectInfo.TechArticlesListSwb.Where(x => x.Group == "ContractAmount"))
                        {
                            XmlNode rowNode = CreateRowNode(xdoc, rowIndex);
                            rowIndex = rowIndex + 1;
                            AppendColumn(xdoc, rowNode, "PerformanceSerialNumber", "", "", article.TitleNum);
                            AppendColumn(xdoc, rowNode, "PerformanceProjectName", "", "", article.Name);
                            AppendColumn(xdoc, rowNode, "PerformanceProjectType", "", "", article.PSYS);
                            AppendColumn(xdoc, rowNode, "ContractAmount", "", "", article.PsysMinScore);
                            AppendColumn(xdoc, rowNode, "CompletionDate", "", "", article.PsysMaxScore);
                            AppendColumn(xdoc, rowNode, "", "", "", article.Title);
                            listNode.AppendChild(rowNode);
                        }
                    }
                }

                // Saved over the template copy, so the file at evaluateXmlPath holds the filled
                // document, and InnerXml, declaration included, is returned to the caller.
                xdoc.Save(evaluateXmlPath);
                result = xdoc.InnerXml;
            }
            return result;
        }

        /// <summary>
        /// 判断评审条款是否输出，并按评审规则设置标题
        /// </summary>
        private static bool PrepareArticle(TechReviewArticles article, ProjectNumberInfo ruleInfo)
        {
            if (article.Title == "" && ruleInfo.Value == "")
            {
                return false;
            }
            if (article.FieldCode == "")
            {
                if (ruleInfo.Value == "")
                {
                    article.Title = "";
                }
                else
                {
                    article.Title = "";
                }
            }
            return true;
        }

        /// <summary>
        /// 创建表格行节点
        /// </summary>
        private static XmlNode CreateRowNode(XmlDocument xdoc, int rowIndex)
        {
            XmlNode rowNode = xdoc.CreateElement("ProjectPerformance");
            XmlHelper.WriteAttribute(xdoc, rowIndex.ToString(), rowNode, XmlDataNodeAttributeName.id);
            XmlHelper.WriteAttribute(xdoc, rowIndex.ToString().PadLeft(3, '0'), rowNode, XmlDataNodeAttributeName.code);
            return rowNode;
        }

        /// <summary>
        /// 添加单元格节点
        /// </summary>
        private static void AppendColumn(XmlDocument xdoc, XmlNode rowNode, string columnIndex, string code, string nameKey, string value)
        {
            XmlNode columnNode = xdoc.CreateElement("CurrnetLine");
            XmlHelper.WriteAttribute(xdoc, columnIndex, columnNode, XmlDataNodeAttributeName.v);
            XmlHelper.WriteAttribute(xdoc, code, columnNode, XmlDataNodeAttributeName.code);
            XmlHelper.WriteAttribute(xdoc, nameKey, columnNode, "name");
            XmlHelper.WriteNodeValue(columnNode, value);
            rowNode.AppendChild(columnNode);
        }

        /// <summary>
        /// 由模板生成编码文件，按编码属性写入项目信息
        /// </summary>
        private void GenerateConfigCodeXml(BidderFileInfo currentProjectInfo, string templateXmlPath)
        {
            // The code file is placed in the application base directory and keyed by ProjectID;
            // File.Copy with overwrite replaces any earlier file for the same project.
            string configXmlPath = AppDomain.CurrentDomain.BaseDirectory + "" + currentProjectInfo.ProjectID + "";
            File.Copy(templateXmlPath + "", configXmlPath, true);
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(configXmlPath);
            // Every selected node that carries the attribute receives the value of the first
            // project item whose Name equals that attribute's value, or null when none matches;
            // nodes without the attribute keep their template content.
            foreach (XmlNode codeNode in xdoc.SelectNodes(""))
            {
                XmlAttribute codeAttrib = codeNode.Attributes[""];
                if (codeAttrib != null)
                {
                    XmlHelper.WriteNodeValue(codeNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == codeAttrib.Value).Select(x => x.Value).FirstOrDefault());
                }
            }
            xdoc.Save(configXmlPath);
        }

        /// <summary>
        /// Fills the bid data file without the static lock and without evaluation or code files. It
        /// sets no ProductName and, unlike GenerateFile, finds basic-value nodes with
        /// SelectSingleNode, so only nodes already in the file are filled.
        /// </summary>
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            bool result = false;
            errorMsg = "";
            try
            {
                //生成招标文件数据
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(destPath);
                XmlElement xroot = xdoc.DocumentElement;

                //检测项目配置文件产品名称和版本号
                string confprotVersion = xElementConfig.Attribute("ProductVersion") == null ? "" : xElementConfig.Attribute("ProductVersion").Value;
                string companyName = "";
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetEntryAssembly();
                if (myAssembly != null)
                {
                    object[] objAttrs = myAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                    // The same company lookup as in GenerateFile, with an added null check on the
                    // attribute array.
                    if (objAttrs != null && objAttrs.Length > 0)
                    {
                        companyName = ((System.Reflection.AssemblyCompanyAttribute)objAttrs[0]).Company;
                    }
                }

                xroot.SetAttribute("ProductCompany", companyName);
                xroot.SetAttribute("DeviceLicenseCode", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                xroot.SetAttribute("DeviceMacAddress", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                xroot.SetAttribute("DiskCode", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                xroot.SetAttribute("SetFileDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                //非承诺模式，添加拒绝承诺标记
                if (currentProjectInfo.IsAcceptConsortium == false)
                {
                    //拒绝承诺
                    ProjectNumberInfo info = new ProjectNumberInfo() { Name = "RejectPromise" };
                    var valid = validInfoList.FirstOrDefault(v => v.Name == info.Name);
                    ProjectNumberInfo currentInfo = currentProjectInfo.ProjectInfoList.Where(a => a.Id == valid.Id).FirstOrDefault();
                    if (currentInfo == null)
                    {
                        info.Id = valid.Id;
                        info.Value = "true";
                        // The caller's ProjectInfoList is changed in place, so the added item
                        // stays on the project after this call returns.
                        currentProjectInfo.ProjectInfoList.Add(info);
                    }
                    else
                    {
                        //界面上有的设置为拒绝
                        currentInfo.Value = "true";
                    }
                }

                foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    ValidateInfo ele = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                    if (ele != null && ele.IsEvaluate != "0")
                    {
                        string dbXpath = ele.XmlNodePath;
                        if (!string.IsNullOrEmpty(dbXpath))
                        {
                            XmlNode nd = xdoc.SelectSingleNode(dbXpath);
                            if (nd != null)
                            {
                                //修改存在隐藏项或保存数据类型是属性模式的，不能写入数据信息到Xml文档中
                                if (string.IsNullOrEmpty(ele.LinkID) || (!baseInfo.IsHide) || (ele.Type == "折扣" || ele.XmlSaveType == XmlDataSaveType.SaveInfoToAttribute))
                                {
                                    if (string.IsNullOrEmpty(baseInfo.Value))
                                    {
                                        XmlHelper.WriteNodeValue(nd, baseInfo.Value);
                                    }
                                    else
                                    {
                                        // Builds the formatted value first and writes it once; the
                                        // date formatting follows the same rules as GenerateFile.
                                        string saveValue = "";
                                        if (ele.Type.Contains("日期"))
                                        {
                                            if (ele.Type == "日期")
                                            {
                                                saveValue = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd");
                                            }
                                            else
                                            {
                                                saveValue = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss");
                                            }
                                        }
                                        else
                                        {
                                            saveValue = baseInfo.Value;
                                        }

                                        XmlHelper.WriteNodeValue(nd, saveValue);
                                    }
                                }
                            }
                        }
                    }
                }

                //分包用的每行的节点数
                int rowNumCount = 0;

                string headIdRowNum = "";
                string pIdRowNum = "";
                List<string> allreadySetxpath = new List<string>();

                int jgCode = 1;//结构代码
                string jgIndex = "";//机构索引内

                //表格
                foreach (ProjectTable tableInfo in currentProjectInfo.ProjectTableList)
                {
                    XElement id = xElementConfig.Elements("ProjectTables").Elements("ProjectTable").FirstOrDefault(t => t.Attribute("id") != null && t.Attribute("id").Value == tableInfo.Id);
                    if (id != null && id.Attribute("XPath") != null && !string.IsNullOrEmpty(id.Attribute("XPath").Value))
                    {
                        //复杂表入口节点
                        string xpath = id.Attribute("XPath").Value;
                        XmlNode XpathNode = xdoc.SelectSingleNode(xpath);
                        if (XpathNode == null)
                        {
                            XpathNode = xdoc.CreateElement(tableInfo.Name);
                        }

                        //创建xml，修改可能是分包
                        if (allreadySetxpath.Contains(xpath) == false)
                        {
                            XpathNode.InnerXml = "";
                            allreadySetxpath.Add(xpath);
                        }
                        // Same numbering-restart rule as in GenerateFile: jgCode continues only
                        // across consecutive IsOr tables that share a Code.
                        if (tableInfo.IsOr == false || jgIndex != tableInfo.Code)
                        {
                            jgCode = 1;
                        }
                        jgIndex = tableInfo.Code;

                        //动态行
                        if (tableInfo.TabRows != null)
                        {
                            foreach (ProjectSpecializedRowInfo rowInfo in tableInfo.TabRows)
                            {
                                TableValidate tabvalid = validTableList.FirstOrDefault(t => t.Id == tableInfo.Id);
                                XmlNode RootNode = xdoc.CreateElement(tabvalid.XmlRowName);
                                XmlHelper.WriteAttribute(xdoc, jgCode.ToString(), RootNode, XmlDataNodeAttributeName.id);

                                string jgName = CheckAndGenerateUtil.GetJGCode(jgCode);
                                //动态表格Id
                                XmlHelper.WriteAttribute(xdoc, jgName, RootNode, XmlDataNodeAttributeName.code);
                                //剩余内容单元格
                                if (rowInfo.TabRows != null)
                                {
                                    int currentColumn = 1;
                                    foreach (KeyValuePair<string, ProjectSpecializedInfo> columnInfo in rowInfo.TabRows)
                                    {
                                        ValidateInfo RowValidInfo = validInfoList.FirstOrDefault(v => v.Id == columnInfo.Key);
                                        if (RowValidInfo != null && !(RowValidInfo.IsHide))
                                        {
                                            string attrName = RowValidInfo.XmlNodePath;
                                            if (!string.IsNullOrEmpty(attrName))
                                            {
                                                XmlNode columnNode = xdoc.CreateElement(attrName);

                                                //修改保存节点问题
                                                if (RowValidInfo.TypeInword == WordSaveCellType.KFCheckBox)
                                                {
                                                    //复选框选择状态就是"\\编写系统_√√"；未选择状态是"编写系统_√□"
                                                    bool isSelect = (columnInfo.Value != null) && (!string.IsNullOrEmpty(columnInfo.Value.Value)) && (columnInfo.Value.Value.ToLower() == "true");
                                                    XmlHelper.WriteNodeValue(columnNode, isSelect ? CommonDataConvert.ChooseTrue : CommonDataConvert.ChooseFalse);
                                                }
                                                else if ((tableInfo.IsOr == true) && (RowValidInfo.Identity == "1"))
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, jgCode.ToString());
                                                }
                                                else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                                {
                                                    DateTime howdate;
                                                    if (RowValidInfo.Type == "日期" && DateTime.TryParse(columnInfo.Value.Value, out howdate))
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, howdate.ToString("yyyy-MM-dd"));
                                                    }
                                                    else if (RowValidInfo.Type == "时间" && DateTime.TryParse(columnInfo.Value.Value, out howdate))
                                                    {
                                                        // A "时间" cell uses the entry's OutputFormat as a
                                                        // custom DateTime format string when one is set, and
                                                        // the full date-time pattern otherwise.
                                                        if (!string.IsNullOrEmpty(RowValidInfo.OutputFormat))
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, howdate.ToString(RowValidInfo.OutputFormat));
                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, howdate.ToString("yyyy-MM-dd HH:mm:ss"));
                                                        }
                                                    }
                                                    else if (RowValidInfo.Type == "短日期" && DateTime.TryParse(columnInfo.Value.Value, out howdate))
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, howdate.ToString("yyyy-MM-dd HH:mm:ss"));
                                                    }
                                                    else
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                                    }
                                                }
                                                else if (RowValidInfo.Type == "附件列表" || (RowValidInfo.InputValid ?? "").Contains("附件列表"))
                                                {
                                                    if (RowValidInfo.OutputFormat == "FileNames")
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, "此处不输出文件名，表格类型附件输出到附件表中");
                                                    }
                                                }

                                                XmlHelper.WriteAttribute(xdoc, currentColumn.ToString(), columnNode, XmlDataNodeAttributeName.v);

                                                string LIgetTB_XZ = CheckAndGenerateUtil.GetColumnCode(tabvalid.Code, currentColumn);

                                                XmlHelper.WriteAttribute(xdoc, LIgetTB_XZ, columnNode, XmlDataNodeAttributeName.code);
                                                XmlHelper.WriteAttribute(xdoc, columnInfo.Value?.Name ?? string.Empty, columnNode, tabvalid.AttributeNameInXml);

                                                RootNode.AppendChild(columnNode);
                                                currentColumn = currentColumn + 1;
                                            }
                                        }
                                    }

                                    //给表格行增加个计数器
                                    if (tabvalid.IsOr == "true")
                                    {
                                        if (pIdRowNum != tabvalid.PId)
                                        {
                                            rowNumCount = 0;
                                        }
                                        pIdRowNum = tabvalid.PId;
                                        if (headIdRowNum != tabvalid.Id)
                                        {
                                            rowNumCount = rowNumCount + 1;
                                        }
                                        headIdRowNum = tabvalid.Id;

                                        XmlNode columnNode = xdoc.CreateElement("CurrnetLine");
                                        //动态表格增加计数器
                                        XmlHelper.WriteNodeValue(columnNode, rowNumCount.ToString());
                                        XmlHelper.WriteAttribute(xdoc, currentColumn.ToString(), columnNode, XmlDataNodeAttributeName.v);
                                        string LIgetTB_XZ2 = CheckAndGenerateUtil.GetColumnCode(tabvalid.Code, currentColumn);
                                        XmlHelper.WriteAttribute(xdoc, LIgetTB_XZ2, columnNode, XmlDataNodeAttributeName.code);
                                        //增加表格键显示名称
                                        XmlHelper.WriteAttribute(xdoc, "NameKey", columnNode, tabvalid.AttributeNameInXml);
                                        RootNode.AppendChild(columnNode);
                                    }
                                }

                                //加入XPath节点中
                                XpathNode.AppendChild(RootNode);

                                jgCode = jgCode + 1;
                            }
                        }
                    }
                }

                //默认标书        
                XmlNode projmoney = xdoc.SelectSingleNode("projectData/projectInfo/projMoney");
                if (projmoney != null)
                {
                    projmoney.InnerXml = string.Empty;
                    int rowIndex = 1;
                    XmlNode rowNode = xdoc.CreateElement("ProjectPerformance");
                    XmlHelper.WriteAttribute(xdoc, rowIndex.ToString(), rowNode, XmlDataNodeAttributeName.id);
                    // The single row's code comes from CheckAndGenerateUtil.GetJGCode(1), the same
                    // generator that numbers dynamic table rows.
                    string rowCode = CheckAndGenerateUtil.GetJGCode(rowIndex);
                    XmlHelper.WriteAttribute(xdoc, rowCode, rowNode, XmlDataNodeAttributeName.code);

                    XmlNode childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.投标文件发布日期标签).Select(a => a.Value).FirstOrDefault());
                    int colIndex = 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.投标文件发布日期标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "财务规定", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    string techVersionDate = currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.XG_技术标最终提交版本标签).Select(a => a.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(techVersionDate))
                    {
                        // DateTime.Parse throws on an unparsable value, which aborts the whole run
                        // with false; an empty or missing value just leaves the cell without text.
                        XmlHelper.WriteNodeValue(childNode, DateTime.Parse(techVersionDate).ToString("yyyy-MM-dd"));
                    }
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.XG_技术标最终提交版本标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "技术规范书要求", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.XG_商务标最终提交版本标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.XG_商务标最终提交版本标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "厂家保函要求", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.厂家保函天数标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.厂家保函天数标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "厂家保函格式要求", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.技术标最终图样提交版本标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.技术标最终图样提交版本标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "本公司的最终图样提交版本要求", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.投标内容标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.投标内容标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "招标书名称", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.TB_IT标书名称标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.TB_IT标书名称标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "投标书名称", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == "").Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, "", childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "投标范围", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.招标方标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.招标方标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "业主公司名称", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.EPC总承包方标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.EPC总承包方标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "投标业主名称", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    XmlHelper.WriteNodeValue(childNode, currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.电厂地址标签).Select(a => a.Value).FirstOrDefault());
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, ProjectVariableDef.电厂地址标签, childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "投标项目名称", childNode, "name");
                    rowNode.AppendChild(childNode);

                    childNode = xdoc.CreateElement("CurrnetLine");
                    string lastDate = currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == "").Select(a => a.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(lastDate))
                    {
                        XmlHelper.WriteNodeValue(childNode, DateTime.Parse(lastDate).ToString("yyyy-MM-dd"));
                    }
                    colIndex = colIndex + 1;
                    XmlHelper.WriteAttribute(xdoc, colIndex.ToString(), childNode, XmlDataNodeAttributeName.v);
                    XmlHelper.WriteAttribute(xdoc, "", childNode, XmlDataNodeAttributeName.code);
                    XmlHelper.WriteAttribute(xdoc, "", childNode, "name");
                    rowNode.AppendChild(childNode);

                    //增加至父节点
                    projmoney.AppendChild(rowNode);
                }

                //招标书名称
                string tenderName = currentProjectInfo.ProjectInfoList.Where(t => t.WordFieldName == ProjectVariableDef.投标内容标签).Select(a => a.Value).FirstOrDefault();
                // Each matched node has its name child updated when it exists, or gets a new
                // "CurrnetLine" cell appended, so repeated runs update the value rather than
                // adding duplicates.
                foreach (XmlNode tenderNode in xdoc.SelectNodes(""))
                {
                    XmlNode nameNode = tenderNode.SelectSingleNode("");
                    if (nameNode != null)
                    {
                        XmlHelper.WriteNodeValue(nameNode, tenderName);
                    }
                    else
                    {
                        XmlElement newNode = xdoc.CreateElement("CurrnetLine");
                        XmlHelper.WriteAttribute(xdoc, "ContractAmount", newNode, XmlDataNodeAttributeName.v);
                        XmlHelper.WriteAttribute(xdoc, "", newNode, XmlDataNodeAttributeName.code);
                        XmlHelper.WriteAttribute(xdoc, "招标书名称", newNode, "name");
                        XmlHelper.WriteNodeValue(newNode, tenderName);
                        tenderNode.AppendChild(newNode);
                    }
                }
                // Same update-or-append step over a second selection; the new cell differs only in
                // its v attribute.
                foreach (XmlNode tenderNode in xdoc.SelectNodes(""))
                {
                    XmlNode nameNode = tenderNode.SelectSingleNode("");
                    if (nameNode != null)
                    {
                        XmlHelper.WriteNodeValue(nameNode, tenderName);
                    }
                    else
                    {
                        XmlElement newNode = xdoc.CreateElement("CurrnetLine");
                        XmlHelper.WriteAttribute(xdoc, "", newNode, XmlDataNodeAttributeName.v);
                        XmlHelper.WriteAttribute(xdoc, "", newNode, XmlDataNodeAttributeName.code);
                        XmlHelper.WriteAttribute(xdoc, "招标书名称", newNode, "name");
                        XmlHelper.WriteNodeValue(newNode, tenderName);
                        tenderNode.AppendChild(newNode);
                    }
                }

                //删除旧的附件
                XmlNode attachinfo = xdoc.SelectSingleNode("projectData/attachList");
                if (attachinfo != null)
                {
                    // As in GenerateFile, the list is cleared whenever its node exists and then
                    // refilled only with local attachments, numbered 1, 2, 3 among those.
                    attachinfo.InnerXml = string.Empty;
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        {
                            int attachind = 1;
                            foreach (AttachmentFileInfo attach in currentProjectInfo.AttachmentFileInfoList.Where(a => a.FileType == AttachmentType.本地附件))
                            {
                                //增加主节点
                                XmlNode childRowNode = xdoc.CreateElement("ProjectPerformance");
                                XmlHelper.WriteAttribute(xdoc, attachind.ToString(), childRowNode, XmlDataNodeAttributeName.id);
                                XmlHelper.WriteAttribute(xdoc, attachind.ToString().PadLeft(3, '0'), childRowNode, XmlDataNodeAttributeName.code);

                                //项目序号
                                XmlNode attachInfoNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "AttachIndex", attachInfoNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", attachInfoNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "序号", attachInfoNode, "name");
                                XmlHelper.WriteNodeValue(attachInfoNode, attachind.ToString());
                                childRowNode.AppendChild(attachInfoNode);
                                attachind = attachind + 1;

                                attachInfoNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "FileName", attachInfoNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", attachInfoNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "附件原名称", attachInfoNode, "name");
                                XmlHelper.WriteNodeValue(attachInfoNode, attach.FileName);
                                childRowNode.AppendChild(attachInfoNode);

                                attachInfoNode = xdoc.CreateElement("CurrnetLine");
                                XmlHelper.WriteAttribute(xdoc, "FileExtension", attachInfoNode, XmlDataNodeAttributeName.v);
                                XmlHelper.WriteAttribute(xdoc, "todo", attachInfoNode, XmlDataNodeAttributeName.code);
                                //增加表格键显示名称
                                XmlHelper.WriteAttribute(xdoc, "附件扩展名", attachInfoNode, "name");
                                // The extension cell is the fixed literal "jpeg" here as well.
                                XmlHelper.WriteNodeValue(attachInfoNode, "jpeg");
                                childRowNode.AppendChild(attachInfoNode);

                                attachinfo.AppendChild(childRowNode);
                            }
                        }
                    }
                }

                //保存
                xdoc.Save(destPath);
                result = true;
            }
            catch (Exception ex)
            {
                // errorMsg is set before logging, and the caller gets only the message while the
                // log gets the full exception.
                errorMsg = ex.Message;
                LogHelper.WriteLog("生成技术应答数据文件错误：" + ex);
                return false;
            }
            return result;
        }
    }
}
