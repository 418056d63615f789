/*
 * Fills in and saves an XML file that already exists at destPath. It first stamps the root with
 * the entry assembly's company name, hardware readings, a timestamp and, for newer project
 * versions, a code read from a side file. It then writes single-value project entries into nodes
 * found by XPath and rebuilds table sections as numbered row and column elements. After that it
 * rebuilds a fixed line block, pushes the project code into matched nodes, renames some key
 * attributes, rebuilds the attachment list and empties selected elements for anonymous entries.
 * All edits happen in memory and are written back in one save at the end, so any exception leaves
 * the file on disk unchanged and makes the method return false.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.RalvaDexNormal
{
    public partial class DataGenerateService_RalvaDexNormal : IDataGenerateService
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this method, so it stays a separate frame.
        /// Returns true only when every section has run and the document has been saved to
        /// destPath. Any exception ends in the catch block, which sets errorMsg and returns false.
        /// The method also changes currentProjectInfo.ProjectInfoList in place when consortium
        /// bidding is off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Set to true only after the final save, so every early exit through the catch reports
            // failure.
            bool result = false;
            errorMsg = "";
            try
            {
                // The template must already exist at destPath, because it is loaded, edited and
                // saved back to the same path. A missing or malformed file throws and is reported
                // through errorMsg.
                var xml = new XmlDocument();
                xml.Load(destPath);
                var root = xml.DocumentElement;
                var config = xElementConfig.Attribute(IApiFactory.Api.Get(410));
                if (config != null && !string.IsNullOrEmpty(config.Value))
                {
                }
                // Stays empty if there is no managed entry assembly or if that assembly has no
                // AssemblyCompanyAttribute, and the empty string is still written to the root.
                string companyName = "";
                Assembly ass = Assembly.GetEntryAssembly();
                if (ass != null)
                {
                    // Only the first company attribute is used. inherit is false, so only
                    // attributes declared on the assembly itself count.
                    object[] attributesCompany = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (attributesCompany != null && attributesCompany.Length > 0)
                    {
                        companyName = ((AssemblyCompanyAttribute)attributesCompany[0]).Company;
                    }
                }
                // SetAttribute overwrites any value the template already had, so these root
                // attributes always reflect the machine and moment of generation.
                root.SetAttribute(IApiFactory.Api.Get(9848), companyName);
                root.SetAttribute(IApiFactory.Api.Get(9864), HardwareHelper.GetCpu().FormartXmlSpecString());
                root.SetAttribute(IApiFactory.Api.Get(9880), HardwareHelper.GetNetworkCard().FormartXmlSpecString());
                root.SetAttribute(IApiFactory.Api.Get(9896), HardwareHelper.GetDisk().FormartXmlSpecString());
                // DateTime.Now gives local time, formatted with the pattern returned for this key.
                root.SetAttribute(IApiFactory.Api.Get(9910), DateTime.Now.ToString(IApiFactory.Api.Get(2246)));
                // The version string is converted to a decimal and compared with 5.3. For example,
                // "5.2" skips this block, while "5.3" or "6" enters it.
                if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 5.3M)
                {
                    // The side file path is BaseDir joined with a fixed prefix, the project code
                    // and a fixed suffix, so each project code points to its own file.
                    string bidderXmlPath = Path.Combine(currentProjectInfo.BaseDir, IApiFactory.Api.Get(21806) + currentProjectInfo.ProjectCode + IApiFactory.Api.Get(21838));
                    // When the side file is missing, the root keeps whatever value the template
                    // had for this attribute.
                    if (File.Exists(bidderXmlPath))
                    {
                        XDocument docBidder = XDocument.Load(bidderXmlPath);
                        // The value is read from the first element matched by the XPath and
                        // written to the root under the same attribute key.
                        var bidderCode = XmlHelper.GetXmlAttributeValue(docBidder.XPathSelectElement(IApiFactory.Api.Get(31528)), IApiFactory.Api.Get(9796));
                        root.SetAttribute(IApiFactory.Api.Get(9796), bidderCode);
                    }
                }
                #region 设置单区块信息
                //生成单区块信息 单区块信息人为不参与评分 即区块评分设置为false
                //当未使用联合体投标时
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    //取出单位类型要素对应的校验配置
                    var validateInfo = validInfoList.FirstOrDefault(u => u.Name == IApiFactory.Api.Get(21884));
                    //检查是否存在 单位类型要素对应的项目要素
                    var num = currentProjectInfo.ProjectInfoList.Where(u => u.Name == IApiFactory.Api.Get(21884)).FirstOrDefault();
                    // When no unit-type entry exists, one is added with an empty value. It takes
                    // the Id of the matching validation config so the loop below can find that
                    // config by Id. The entry is added to the caller's list, so the change lasts
                    // after this call.
                    if (num == null)
                    {
                        ProjectNumberInfo info = new ProjectNumberInfo();
                        info.Name = IApiFactory.Api.Get(21884);
                        info.Id = validateInfo.Id;
                        info.Value = "";
                        currentProjectInfo.ProjectInfoList.Add(info);
                    }
                    else
                    {
                        // An existing unit-type entry is blanked instead, so the loop below writes
                        // an empty value to its node.
                        num.Value = "";
                    }
                }
                #endregion
                #region 设置多区块信息
                //生成多区块信息
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    // Entries are matched to configs by Id. An entry is skipped when it has no
                    // config or when its IsEvaluate equals the given key.
                    var validateInfo = validInfoList.FirstOrDefault(u => u.Id == baseInfo.Id);
                    if (validateInfo == null || validateInfo.IsEvaluate == IApiFactory.Api.Get(600))
                        continue;
                    // This section only writes into nodes that the template already contains. It
                    // never creates them, so a config without a path or a path that matches
                    // nothing is simply skipped.
                    string nodePath = validateInfo.XmlNodePath;
                    if (string.IsNullOrEmpty(nodePath))
                    {
                        continue;
                    }
                    // SelectSingleNode returns only the first match, so a path that matches
                    // several nodes updates just the first one.
                    var node = xml.SelectSingleNode(nodePath);
                    {
                        if (node == null)
                        {
                            continue;
                        }
                        // A hidden entry that has a LinkID is written only when its Type equals
                        // the given type and its XmlSaveType differs from the excluded one. Every
                        // other hidden linked entry is skipped. Entries without a LinkID are
                        // written whether hidden or not.
                        if (!string.IsNullOrEmpty(validateInfo.LinkID))
                        {
                            if (baseInfo.IsHide && (validateInfo.Type != IApiFactory.Api.Get(2338) || validateInfo.XmlSaveType == IApiFactory.Api.Get(9926)))
                            {
                                continue;
                            }
                        }
                        // An empty or null value is passed straight through, so no date conversion
                        // is tried on it.
                        if (string.IsNullOrEmpty(baseInfo.Value))
                        {
                            XmlHelper.WriteNodeValue(node, baseInfo.Value);
                        }
                        else
                        {
                            string value = "";
                            // Any Type that contains the date key is treated as a date. An exact
                            // match uses one output pattern, and longer types that contain it use
                            // the other. Convert.ToDateTime throws on text it cannot parse, and
                            // that aborts the whole generation through the catch block.
                            if (validateInfo.Type.Contains(IApiFactory.Api.Get(1938)))
                            {
                                if (validateInfo.Type == IApiFactory.Api.Get(1938))
                                {
                                    value = Convert.ToDateTime(baseInfo.Value).ToString(IApiFactory.Api.Get(2222));
                                }
                                else
                                {
                                    value = Convert.ToDateTime(baseInfo.Value).ToString(IApiFactory.Api.Get(2246));
                                }
                            }
                            else
                            {
                                // Types that are not dates are written exactly as entered.
                                value = baseInfo.Value;
                            }

                            XmlHelper.WriteNodeValue(node, value);
                        }
                    }
                }
                #endregion
                #region 设置专有信息 分行写
                // The counters below are shared by all tables in the loop. sameNum, lastValue and
                // lastParentValue carry the grouping count from one row to the next, and also
                // across tables. progressPid records which parent paths have already been cleared.
                // xh numbers rows, and lastKey holds the previous table's code.
                int sameNum = 0;
                string lastValue = "";
                string lastParentValue = "";
                var progressPid = new List<string>();
                int xh = 1;
                string lastKey = "";

                foreach (var tableInfo in currentProjectInfo.ProjectTableList)
                {
                    // The config element is found by comparing its attribute with the table code.
                    // The same attribute value is then used as the parent XPath, so the table code
                    // has to work as an XPath expression.
                    var configNode = xElementConfig.Elements(IApiFactory.Api.Get(858)).Elements(IApiFactory.Api.Get(880)).FirstOrDefault(u => u.Attribute(IApiFactory.Api.Get(2288))?.Value == tableInfo.Code);
                    if (configNode == null || configNode.Attribute(IApiFactory.Api.Get(2288)) == null || string.IsNullOrEmpty(configNode.Attribute(IApiFactory.Api.Get(2288)).Value))
                        continue;
                    var parentXPath = configNode.Attribute(IApiFactory.Api.Get(2288))?.Value;
                    var parentNode = xml.SelectSingleNode(parentXPath);
                    // When the path finds nothing, a new element named after the table is appended
                    // to the root. CreateElement throws if that name is not a valid XML name.
                    if (parentNode == null)
                        parentNode = xml.DocumentElement.AppendChild(xml.CreateElement(tableInfo.Name));

                    // A parent is cleared only the first time its path is seen. Later tables that
                    // share the parent add their rows after the earlier ones instead of wiping
                    // them.
                    if (!progressPid.Contains(parentXPath))
                    {
                        parentNode.InnerXml = "";
                        progressPid.Add(parentXPath);
                    }
                    // Row numbers restart at 1 unless the table is an IsOr table with the same
                    // code as the previous table. For example, two IsOr tables in a row with code
                    // X and two rows each are numbered 1, 2, 3, 4. A non-IsOr table always starts
                    // again at 1.
                    if (!tableInfo.IsOr || lastKey != tableInfo.Code)
                    {
                        xh = 1;
                    }
                    lastKey = tableInfo.Code;
                    if (tableInfo.TabRows != null)
                    {
                        foreach (var rowInfo in tableInfo.TabRows)
                        {
                            //取出行数据里有一个列数据对应的校验配置
                            var tableValidate = validTableList.FirstOrDefault(u => u.Code == tableInfo.Code);
                            // Each row element is named from the table's validation config. The
                            // row gets its number and a key derived from that number by GetJGCode.
                            var rowNode = xml.CreateElement(tableValidate.XmlRowName);
                            XmlHelper.WriteAttribute(xml, xh.ToString(), rowNode, IApiFactory.Api.Get(2314));
                            string key = CheckAndGenerateUtil.GetJGCode(xh);
                            XmlHelper.WriteAttribute(xml, key, rowNode, IApiFactory.Api.Get(2326));
                            if (rowInfo.TabRows != null)
                            {
                                // cxh goes up only after a column is actually written, so skipped
                                // hidden or pathless columns leave no gaps in column numbering.
                                int cxh = 1;
                                foreach (var columnInfo in rowInfo.TabRows)
                                {
                                    // Column keys are validation Ids. Columns whose config is
                                    // missing, hidden or has no path produce no element.
                                    var validateInfo = validInfoList.FirstOrDefault(u => u.Id == columnInfo.Key);
                                    if (validateInfo == null || validateInfo.IsHide)
                                        continue;
                                    string nodePath = validateInfo.XmlNodePath;
                                    if (string.IsNullOrEmpty(nodePath))
                                        continue;
                                    // Here XmlNodePath is used as an element name, not as an XPath
                                    // as in the single-value section. It must be a valid XML name,
                                    // or CreateElement throws.
                                    var node = xml.CreateElement(nodePath);
                                    #region 是否评标
                                    // The branches are tried in order. A flag type writes one of
                                    // two fixed values. An IsOr table's identity column writes the
                                    // row number. A non-empty value is formatted or copied. An
                                    // empty value only gets a fixed default when the type or input
                                    // rule and the output format match. Any other case leaves the
                                    // element with no value.
                                    if (validateInfo.TypeInword == IApiFactory.Api.Get(2338))
                                    {
                                        // The cell value is lowercased before the comparison, so
                                        // its case does not matter. The flag is false when the
                                        // value is null or empty.
                                        bool ok = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == IApiFactory.Api.Get(600);
                                        XmlHelper.WriteNodeValue(node, ok ? IApiFactory.Api.Get(2362) : IApiFactory.Api.Get(2356));
                                    }
                                    else if (tableInfo.IsOr && validateInfo.Identity == IApiFactory.Api.Get(600))
                                    {
                                        XmlHelper.WriteNodeValue(node, xh.ToString());
                                    }
                                    else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                    {
                                        // Each date type has its own output pattern. Only the type
                                        // checked second honours the config's OutputFormat. If
                                        // TryParse fails, the code falls through to the last
                                        // branch and the raw text is written unchanged.
                                        if (validateInfo.Type == IApiFactory.Api.Get(1938) && DateTime.TryParse(columnInfo.Value.Value, out DateTime dt))
                                        {
                                            XmlHelper.WriteNodeValue(node, dt.ToString(IApiFactory.Api.Get(2222)));
                                        }
                                        else if (validateInfo.Type == IApiFactory.Api.Get(2368) && DateTime.TryParse(columnInfo.Value.Value, out dt))
                                        {
                                            if (!string.IsNullOrEmpty(validateInfo.OutputFormat))
                                            {
                                                XmlHelper.WriteNodeValue(node, dt.ToString(validateInfo.OutputFormat));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(node, dt.ToString(IApiFactory.Api.Get(2380)));
                                            }
                                        }
                                        else if (validateInfo.Type == IApiFactory.Api.Get(1950) && DateTime.TryParse(columnInfo.Value.Value, out dt))
                                        {
                                            XmlHelper.WriteNodeValue(node, dt.ToString(IApiFactory.Api.Get(2246)));
                                        }
                                        else
                                        {
                                            XmlHelper.WriteNodeValue(node, columnInfo.Value.Value);
                                        }
                                    }
                                    else if (validateInfo.Type == IApiFactory.Api.Get(2392) || (validateInfo.InputValid ?? "").Contains(IApiFactory.Api.Get(2410)))
                                    {
                                        if (validateInfo.OutputFormat == IApiFactory.Api.Get(2448))
                                        {
                                            XmlHelper.WriteNodeValue(node, IApiFactory.Api.Get(2474));
                                        }
                                    }
                                    #endregion

                                    // Every column gets its position and a code built from the
                                    // table config code and the position. The column's own name is
                                    // stored under the attribute name that the table config
                                    // supplies.
                                    XmlHelper.WriteAttribute(xml, cxh.ToString(), node, IApiFactory.Api.Get(2480));
                                    string columnKey = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, cxh);
                                    XmlHelper.WriteAttribute(xml, columnKey, node, IApiFactory.Api.Get(2492));
                                    // The earlier branches allow columnInfo.Value to be null; such
                                    // a column gets an empty name attribute.
                                    XmlHelper.WriteAttribute(xml, columnInfo.Value?.Name ?? "", node, tableValidate.AttributeNameInXml);
                                    rowNode.AppendChild(node);
                                    cxh++;
                                }
                                // IsOr tables get one extra column per row holding sameNum. The
                                // count is reset to 0 when the config PId differs from the
                                // previous row's, and it goes up by 1 when the config Id differs.
                                // For example, rows from A(P,1), A(P,1) and B(P,2) get 1, 1, 2,
                                // and a following C(Q,3) gets 1 again. Rows with no column list do
                                // not update this state.
                                if (tableValidate.IsOr == IApiFactory.Api.Get(600))
                                {
                                    //检查累计区块值是否与上一条对应区块值一致
                                    if (lastParentValue != tableValidate.PId)
                                    {
                                        sameNum = 0;
                                    }
                                    lastParentValue = tableValidate.PId;
                                    if (lastValue != tableValidate.Id)
                                    {
                                        sameNum += 1;
                                    }
                                    lastValue = tableValidate.Id;
                                    XmlNode newNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                                    XmlHelper.WriteNodeValue(newNode, sameNum.ToString());
                                    // The extra column takes the next position after the last
                                    // column written, so the numbering stays continuous within the
                                    // row.
                                    XmlHelper.WriteAttribute(xml, cxh.ToString(), newNode, IApiFactory.Api.Get(2480));
                                    var newNodePath = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, cxh);
                                    XmlHelper.WriteAttribute(xml, newNodePath, newNode, IApiFactory.Api.Get(2492));
                                    XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(2520), newNode, tableValidate.AttributeNameInXml);
                                    rowNode.AppendChild(newNode);
                                }
                            }
                            // The row is appended even when it has no column list, and xh advances
                            // for every row.
                            parentNode.AppendChild(rowNode);
                            xh++;
                        }
                    }
                }
                #endregion
                #region 生成mlj.xml节点 录入毕业时间
                {
                    // The fixed block is rebuilt only when its container exists. It is cleared and
                    // refilled with one row numbered 1. Each line takes the first matching project
                    // entry's value by Id, and a missing entry gives a null value. wzxh numbers
                    // the lines in order.
                    var node = xml.SelectSingleNode(IApiFactory.Api.Get(87386));
                    if (node != null)
                    {
                        node.InnerXml = string.Empty;
                        int rowXh = 1;
                        XmlNode newNode = xml.CreateElement(IApiFactory.Api.Get(13082));
                        XmlHelper.WriteAttribute(xml, rowXh.ToString(), newNode, IApiFactory.Api.Get(2314));
                        string key = CheckAndGenerateUtil.GetJGCode(rowXh);
                        XmlHelper.WriteAttribute(xml, key, newNode, IApiFactory.Api.Get(2326));
                        XmlNode lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        // This entry's value is also read again below as the project code written
                        // into other nodes.
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22016)).Select(u => u.Value).FirstOrDefault());
                        int wzxh = 1;
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87470), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22016), lineNode, IApiFactory.Api.Get(10070));
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87498), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22062), lineNode, IApiFactory.Api.Get(10070));
                        // A non-empty value here goes through DateTime.Parse, which throws on
                        // unparsable text and so fails the whole generation. An empty value leaves
                        // the line without a value.
                        var value = currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22062)).Select(u => u.Value).FirstOrDefault();
                        if (!string.IsNullOrEmpty(value))
                        {
                            XmlHelper.WriteNodeValue(lineNode, DateTime.Parse(value).ToString(IApiFactory.Api.Get(2222)));
                        }
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87526), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22112), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22112)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87554), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22624), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22624)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87582), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22674), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22674)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87610), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22158), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22158)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87638), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22204), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22204)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87666), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22250), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22250)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87694), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22296), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22296)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87722), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(31860), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(31860)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87750), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(31920), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(31920)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87778), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22412), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22412)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87806), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22478), lineNode, IApiFactory.Api.Get(10070));
                        // This line gets a value only if the entry is present and non-empty, has a
                        // validation config and parses as a date. Unlike other date fields,
                        // unparsable text is not written raw, and the line is left without a
                        // value.
                        var value2 = currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22478)).FirstOrDefault();
                        if (value2 != null && !string.IsNullOrEmpty(value2.Value))
                        {
                            FileVerification.Model.ValidateInfo valid = validInfoList.FirstOrDefault(u => u.Id == value2.Id);
                            if (valid != null)
                            {
                                if (DateTime.TryParse(value2.Value, out DateTime dt))
                                {
                                    // The type checked here follows the table rule: it uses
                                    // OutputFormat when one is set and otherwise a fixed pattern.
                                    // Every other type uses the plain date pattern.
                                    if (valid.Type == IApiFactory.Api.Get(2368))
                                    {
                                        if (!string.IsNullOrEmpty(valid.OutputFormat))
                                        {
                                            XmlHelper.WriteNodeValue(lineNode, dt.ToString(valid.OutputFormat));
                                        }
                                        else
                                        {
                                            XmlHelper.WriteNodeValue(lineNode, dt.ToString(IApiFactory.Api.Get(2380)));
                                        }
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(lineNode, dt.ToString(IApiFactory.Api.Get(2222)));
                                    }
                                }
                            }
                        }
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87834), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22528), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22528)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        wzxh++;
                        lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, wzxh.ToString(), lineNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(87862), lineNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(32064), lineNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(lineNode, currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(32064)).Select(u => u.Value).FirstOrDefault());
                        newNode.AppendChild(lineNode);
                        // The row is attached only after all its lines have been built, so the
                        // container ends up with exactly one row.
                        node.AppendChild(newNode);
                    }
                }

                #endregion

                #region 批量替换项目编号
                // The project code comes from the same entry used for the first line above. If
                // that entry is missing it is null, and null is what gets written.
                var projectCode = currentProjectInfo.ProjectInfoList.Where(u => u.Id == IApiFactory.Api.Get(22016)).Select(u => u.Value).FirstOrDefault();
                // For every matched node, the existing project-code child is updated when present.
                // Otherwise a new line element with fixed position, code and name attributes is
                // appended, so every match ends up holding the code.
                XmlNodeList xmlNodeList = xml.SelectNodes(IApiFactory.Api.Get(87890));
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    XmlNode childNode = xmlNode.SelectSingleNode(IApiFactory.Api.Get(87986));
                    if (childNode != null)
                    {
                        XmlHelper.WriteNodeValue(childNode, projectCode);
                    }
                    else
                    {
                        XmlElement newNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(15630), newNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(88050), newNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22674), newNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(newNode, projectCode);
                        xmlNode.AppendChild(newNode);
                    }
                }

                // Same update-or-append rule for a second set of nodes, using a different child
                // path and different fixed attributes for the appended line.
                xmlNodeList = xml.SelectNodes(IApiFactory.Api.Get(88078));
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    XmlNode childNode = xmlNode.SelectSingleNode(IApiFactory.Api.Get(88174));
                    if (childNode != null)
                    {
                        XmlHelper.WriteNodeValue(childNode, projectCode);
                    }
                    else
                    {
                        XmlElement newNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(10016), newNode, IApiFactory.Api.Get(2480));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(88238), newNode, IApiFactory.Api.Get(2492));
                        XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(22674), newNode, IApiFactory.Api.Get(10070));
                        XmlHelper.WriteNodeValue(newNode, projectCode);
                        xmlNode.AppendChild(newNode);
                    }
                }

                // Each direct child of the matched nodes is checked against three known key values
                // in order, and at most one rename is applied per child. The indexer is reached
                // only after the attribute was read with a matching value, so the attribute is
                // present.
                XmlNodeList nodeList = xml.SelectNodes(IApiFactory.Api.Get(88266));
                foreach (var node in nodeList)
                {
                    foreach (XmlNode childNode in ((XmlNode)node).ChildNodes)
                    {
                        if (XmlHelper.GetXmlAttributeValue(childNode, IApiFactory.Api.Get(2492)) == IApiFactory.Api.Get(88362))
                        {
                            childNode.Attributes[IApiFactory.Api.Get(2492)].Value = IApiFactory.Api.Get(88390);
                        }
                        else if (XmlHelper.GetXmlAttributeValue(childNode, IApiFactory.Api.Get(2492)) == IApiFactory.Api.Get(88418))
                        {
                            childNode.Attributes[IApiFactory.Api.Get(2492)].Value = IApiFactory.Api.Get(88446);
                        }
                        else if (XmlHelper.GetXmlAttributeValue(childNode, IApiFactory.Api.Get(2492)) == IApiFactory.Api.Get(88474))
                        {
                            childNode.Attributes[IApiFactory.Api.Get(2492)].Value = IApiFactory.Api.Get(88502);
                        }
                    }
                }
                #endregion
                #region 生成附件节点
                // The attachment container is cleared even when there are no attachments, so an
                // empty or null list leaves it empty.
                var nodeFJ = xml.SelectSingleNode(IApiFactory.Api.Get(88530));
                if (nodeFJ != null)
                {
                    nodeFJ.InnerXml = string.Empty;
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int fileXh = 1;
                        // Deleted attachments are left out. fileXh counts only the ones written,
                        // so the numbering has no gaps.
                        foreach (var item in currentProjectInfo.AttachmentFileInfoList.Where(u => u.IsDelete == false))
                        {
                            XmlNode newNode = xml.CreateElement(IApiFactory.Api.Get(13082));
                            XmlHelper.WriteAttribute(xml, fileXh.ToString(), newNode, IApiFactory.Api.Get(2314));
                            // The row key is the number padded to three digits. For example, 7
                            // becomes "007", and 1234 stays "1234" because PadLeft never
                            // truncates.
                            XmlHelper.WriteAttribute(xml, fileXh.ToString().PadLeft(3, '0'), newNode, IApiFactory.Api.Get(2326));
                            XmlNode lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(13096), lineNode, IApiFactory.Api.Get(2480));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(88614), lineNode, IApiFactory.Api.Get(2492));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(13130), lineNode, IApiFactory.Api.Get(10070));
                            // The first line holds the current number. fileXh is advanced straight
                            // after, while the remaining lines use fixed attributes and do not
                            // need it.
                            XmlHelper.WriteNodeValue(lineNode, fileXh.ToString());
                            newNode.AppendChild(lineNode);
                            fileXh += 1;
                            lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(3908), lineNode, IApiFactory.Api.Get(2480));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(88642), lineNode, IApiFactory.Api.Get(2492));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(9234), lineNode, IApiFactory.Api.Get(10070));
                            XmlHelper.WriteNodeValue(lineNode, item.FileName);
                            newNode.AppendChild(lineNode);
                            lineNode = xml.CreateElement(IApiFactory.Api.Get(2506));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(13166), lineNode, IApiFactory.Api.Get(2480));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(88670), lineNode, IApiFactory.Api.Get(2492));
                            XmlHelper.WriteAttribute(xml, IApiFactory.Api.Get(13200), lineNode, IApiFactory.Api.Get(10070));
                            // The third line always gets the same fixed value, whatever the
                            // attachment is.
                            XmlHelper.WriteNodeValue(lineNode, IApiFactory.Api.Get(13212));
                            newNode.AppendChild(lineNode);
                            nodeFJ.AppendChild(newNode);
                        }
                    }
                }
                #endregion
                #region 匿名投标处理
                // If any entry is flagged anonymous, every matched element has IsEmpty set to
                // true. This removes all its children while keeping its attributes. The foreach
                // casts to XmlElement, so the XPath must select only elements.
                if (currentProjectInfo.ProjectInfoList.Any(u => u.IsAnonymousTender == true))
                {
                    XmlNodeList nodeList2 = xml.SelectNodes(IApiFactory.Api.Get(88698));
                    foreach (XmlElement childNode in nodeList2)
                    {
                        childNode.IsEmpty = true;
                    }
                }
                #endregion
                // This is the only write to disk, and it replaces destPath with the edited
                // document.
                xml.Save(destPath);
                result = true;
            }
            catch (Exception ex)
            {
                // The caller receives only the exception message, while the log gets the full
                // exception text after a fixed prefix.
                errorMsg = ex.Message;
                LogHelper.WriteLog(IApiFactory.Api.Get(23626) + ex);
                return false;
            }
            return result;
        }
    }
}
