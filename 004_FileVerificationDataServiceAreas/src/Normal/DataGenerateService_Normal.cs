/*
 * Rewrites an existing XML file in place rather than creating one. Each method loads the file at
 * destPath and stamps the root with a company name, hardware descriptions, the creation date and
 * possibly a tmplKey. It then clears the BidderBaseInfo node and rebuilds it from the project
 * info: one quote element per project field, one qtTbl element per project table with attribute
 * rows and vl cells, and a final "attachs" qtTbl listing the attachment files. GenerateFile and
 * GenerateFileBid differ only in where they take the company name and tmplKey from. Both hold the
 * same static lock for the whole load-edit-save sequence. Any exception is logged, its message is
 * returned through errorMsg, and the method returns false.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using FileVerification.IDataService;
using System.Xml.Linq;
using FileVerification.Model;
using FileVerification.Common;
using Newtonsoft.Json.Linq;

namespace FileVerification.DataService.Areas.Normal
{
    /// <summary>
    /// Keeps no per-instance state. The only field is a static lock, so instances can be freely
    /// created.
    /// </summary>
    public class DataGenerateService_Normal : IDataGenerateService
    {
        /// <summary>
        /// Shared by every instance and by both methods. A call on one file therefore waits for a
        /// call on any other file, and two edits of the same destPath never interleave their load
        /// and save.
        /// </summary>
        private static object obj = new object();

        /// <summary>
        /// 生成常见商务标的XML文件
        /// </summary>
        /// <param name="errorMsg">传出异常信息</param>
        /// <param name="currentProjectInfo">当前项目文件信息对象</param>
        /// <param name="destPath">XML文件的存储路径</param>
        /// <param name="xElementConfig">配置文件所对应的Element对象</param>
        /// <param name="validInfoList">控件的附加信息列表</param>
        /// <param name="validTableList">表格的附加信息列表</param>
        /// <param name="templateXmlPath">模板XML文件路径</param>
        /// <param name="SelectList">下拉框属性列表</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig
            , ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null
            , BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            
            // Stays false unless the save at the end completes. The early return for a missing
            // root leaves it false with errorMsg still empty.
            var result = false;
            errorMsg = string.Empty;
            try
            {
                // The lock covers loading, editing and saving, so another caller never reads a
                // half-written file produced by this process.
                lock (obj)
                {
                    var xmldoc = new XmlDocument();
                    // With no resolver, Load does not fetch external DTDs or entities that the
                    // file refers to.
                    xmldoc.XmlResolver = null;
                    // destPath must already hold well-formed XML. A missing or malformed file
                    // throws here and ends in the catch block with nothing written.
                    xmldoc.Load(destPath);
                    var root = xmldoc.DocumentElement;
                    // A document without a root element returns false and leaves the file
                    // unchanged.
                    if (root == null)
                    {
                        return result;
                    }
                    // An absent oriSolutionKey attribute becomes an empty string, and then no
                    // tmplKey is written from it.
                    var oriSolutionKey = xElementConfig.Attribute("oriSolutionKey") == null ? "" : xElementConfig.Attribute("oriSolutionKey").Value;
                    if (!string.IsNullOrEmpty(oriSolutionKey))
                    {
                        root.SetAttribute("tmplKey", oriSolutionKey);
                    }
                    // The name comes from EnvironmentTool. GenerateFileBid reads the entry
                    // assembly's company attribute instead.
                    var CompanyName = EnvironmentTool.GetCompanyName();//公司名称
                    root.SetAttribute("CompName", CompanyName);//该属性为控件生成为标准xml文件的公司名称
                    // Each hardware string passes through FormartXmlSpecString before it is stored
                    // as an attribute value.
                    root.SetAttribute("envCpu", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    root.SetAttribute("envMac", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    root.SetAttribute("envDsk", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Only the local date is recorded, with no time of day.
                    root.SetAttribute("createFileTime", DateTime.Now.ToString("yyyy-MM-dd"));
                    // The path is built by plain concatenation, so BaseDir must already end with a
                    // directory separator for config.json to be found.
                    if (File.Exists(currentProjectInfo.BaseDir + "config.json"))
                    {
                        var jsonstr = File.ReadAllText(currentProjectInfo.BaseDir + "config.json");
                        var jsonConfig = JObject.Parse(jsonstr);
                        // Set after oriSolutionKey, so a tmplKey in config.json wins over the
                        // config element's value. Invalid JSON throws and aborts the whole
                        // generation.
                        if (jsonConfig["tmplKey"] != null)
                        {
                            root.SetAttribute("tmplKey", jsonConfig["tmplKey"].ToString());
                        }
                    }
                    // BidderBaseInfo must exist under the root. If it is missing, the next call
                    // dereferences null and the method returns false. RemoveAll drops both the
                    // node's children and its attributes, so earlier content is fully replaced.
                    var xholeBasenode = root.SelectSingleNode("BidderBaseInfo");
                    xholeBasenode.RemoveAll();
                    // One quote element is written per project field, in list order.
                    foreach (var infoitem in currentProjectInfo.ProjectInfoList)
                    {
                        var item = infoitem;
                        // The matching validation entry is only used when the value is non-empty.
                        // In that case a missing entry throws and fails the whole generation.
                        var toValidInfo = validInfoList.FirstOrDefault(v => v.Id == item.Id);
                        var newNode = xmldoc.CreateElement("quote");
                        newNode.SetAttribute("wdFldNm", item.WordFieldName);
                        newNode.SetAttribute("name", System.Security.SecurityElement.Escape(item.Name));
                        // Only the first comma-separated sync name is kept; for example, "A,B" is
                        // written as "A".
                        newNode.SetAttribute("sync", string.IsNullOrEmpty(item.SyncFieldName) ? "" : item.SyncFieldName.Split(',')[0]);
                        xholeBasenode.AppendChild(newNode);
                        // Null or empty values are passed straight through with no type lookup.
                        if (string.IsNullOrEmpty(item.Value))
                        {
                            XmlHelper.WriteNodeValue(newNode, item.Value);
                        }
                        else if (toValidInfo.Type.Contains("DateTime"))
                        {
                            // Types that merely contain "DateTime" get a date-only value, and only
                            // exactly "DateTime" keeps the time. Convert.ToDateTime throws on text
                            // it cannot parse, failing the whole file.
                            if (toValidInfo.Type == "DateTime")
                            {
                                XmlHelper.WriteNodeValue(newNode, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(newNode, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd"));
                            }
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(newNode, item.Value);
                        }
                    }

                    // These variables carry state across tables. p numbers the rows, p1 remembers
                    // the previous table's Code, and orIndex, lastTableId and pid number the
                    // or-groups.
                    var orIndex = 0;
                    var lastTableId = "";
                    var pid = "";
                    var p = 1;
                    var p1 = "";

                    foreach (var item in currentProjectInfo.ProjectTableList)
                    {
                        var newnode = xmldoc.CreateElement("qtTbl");
                        newnode.SetAttribute("id", item.Code);
                        newnode.SetAttribute("name", System.Security.SecurityElement.Escape(item.Name));
                        newnode.SetAttribute("sync", string.IsNullOrEmpty(item.SyncFieldName) ? "" : item.SyncFieldName.Split(',')[0]);
                        xholeBasenode.AppendChild(newnode);

                        // Row numbering restarts at 1 unless this is an or-table whose Code
                        // matches the previous table. For example, two consecutive or-tables with
                        // code X and two rows each produce row ids 1, 2, 3, 4, while a non-or
                        // table always starts again at 1.
                        if (!item.IsOr || p1 != item.Code)
                        {
                            p = 1;
                        }
                        p1 = item.Code;

                        if (item.TabRows != null)
                        {
                            foreach (var specialityInfo in item.TabRows)
                            {
                                // The lookup uses the table's Id, not the row, so every row of a
                                // table gets the same entry. It must exist whenever a row has
                                // cells, because its Code and IsOr are read below.
                                var specialitValidateInfo =
                                    validTableList.FirstOrDefault(t => t.Id == item.Id);
                                XmlNode specialityNode = xmldoc.CreateElement("attribute");
                                // The row id is the running counter p, and its key is derived from
                                // p by GetJGCode.
                                XmlHelper.WriteAttribute(xmldoc, p.ToString(), specialityNode, "id");
                                string Jgcode = CheckAndGenerateUtil.GetJGCode(p);
                                XmlHelper.WriteAttribute(xmldoc, Jgcode, specialityNode, "key");
                                if (specialityInfo.TabRows != null)
                                {
                                    // i counts only the cells actually written. Skipped cells do
                                    // not advance it, so cell ids stay contiguous.
                                    var i = 1;
                                    foreach (var reinfo in specialityInfo.TabRows)
                                    {
                                        //对应查找额外的条件
                                        var re = reinfo;

                                        var validinfo = validInfoList.FirstOrDefault(v => v.Id == re.Key);
                                        // Cells with no validation entry, or whose entry is
                                        // hidden, are left out entirely.
                                        if(validinfo == null || validinfo.IsHide)
                                        {
                                            continue;
                                        }
                                        XmlNode reNode = xmldoc.CreateElement("vl");
                                        if (validinfo.TypeInword == "radio")
                                        {
                                            // A radio cell is "true" only when its text is "true"
                                            // in any letter case. Null, empty or any other text
                                            // gives "false".
                                            var b = re.Value != null && !string.IsNullOrEmpty(re.Value.Value) && re.Value.Value.ToLower() == "true" ? true : false;
                                            XmlHelper.WriteNodeValue(reNode,b ? "true" : "false");
                                        }
                                        else if (item.IsOr && validinfo.Identity == "true")
                                        {
                                            // The identity column of an or-table carries the row
                                            // number p instead of its stored value.
                                            XmlHelper.WriteNodeValue(reNode, p.ToString());
                                        }
                                        else if (re.Value != null && !string.IsNullOrEmpty(re.Value.Value))
                                        {

                                            DateTime td;
                                            // Each date branch requires both the matching Type and
                                            // a successful parse. Text that fails to parse falls
                                            // through to the last branch and is written unchanged.
                                            if (validinfo.Type == "DateTime" && DateTime.TryParse(re.Value.Value, out td))
                                            {

                                                XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else if (validinfo.Type == "DateHour" && DateTime.TryParse(re.Value.Value, out td))
                                            {

                                                // DateHour uses OutputFormat when one is set.
                                                // Otherwise minutes and seconds are zeroed; for
                                                // example, 14:37:12 becomes 14:00:00.
                                                if (!string.IsNullOrEmpty(validinfo.OutputFormat))
                                                {
                                                    XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString(validinfo.OutputFormat));
                                                }
                                                else
                                                {
                                                    XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString("yyyy-MM-dd HH:00:00"));
                                                }
                                            }
                                            else if (validinfo.Type == "Date" && DateTime.TryParse(re.Value.Value, out td))
                                            {

                                                XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString("yyyy-MM-dd"));
                                            }
                                            else
                                            {
                                                // Values of any other type, and date values that did
                                                // not parse, are copied as they are.
                                                XmlHelper.WriteNodeValue(reNode,
                                                    re.Value.Value);
                                            }
                                        }
                                        else if (validinfo.Type == "PipeType" || (validinfo.InputValid ?? "").Contains("PipeType"))
                                        {
                                            // An empty pipe-type cell gets the value "Grounded"
                                            // only when its OutputFormat says so. Otherwise the vl
                                            // element is written with no value.
                                            if ((validinfo.OutputFormat ?? "") == "Grounded")
                                                XmlHelper.WriteNodeValue(reNode,
                                                    "Grounded");
                                        }
                                        // The cell id is i, and its key combines the table's Code
                                        // with i through GetColumnCode.
                                        XmlHelper.WriteAttribute(xmldoc, i.ToString(), reNode, "id");
                                        string code = CheckAndGenerateUtil.GetColumnCode(specialitValidateInfo.Code, i);
                                        XmlHelper.WriteAttribute(xmldoc, code, reNode, "key");

                                        // The name comes from the cell value object and is empty
                                        // when that object is null.
                                        XmlHelper.WriteAttribute(xmldoc, re.Value == null ? "" : re.Value.Name, reNode, "name");
                                        // As with the quote elements, only the first
                                        // comma-separated sync name is written.
                                        XmlHelper.WriteAttribute(xmldoc, string.IsNullOrEmpty(validinfo.SyncFieldName) ? "" : validinfo.SyncFieldName.Split(',')[0], reNode, "sync");

                                        specialityNode.AppendChild(reNode);
                                        i += 1;
                                    }
                                    // IsOr is compared as the string "true". Matching rows get one
                                    // extra vl cell after their data cells, whose id i is one past
                                    // the last written cell.
                                    if (specialitValidateInfo.IsOr == "true")
                                    {
                                        // orIndex restarts when the parent id changes and advances
                                        // when the table id changes. For example, tables A then B
                                        // under parent P give every row of A index 1 and every row
                                        // of B index 2, and a following table C under parent Q
                                        // starts again at 1.
                                        if (pid != specialitValidateInfo.PId)
                                        {
                                            orIndex = 0;
                                        }
                                        pid = specialitValidateInfo.PId;
                                        if (lastTableId != specialitValidateInfo.Id)
                                        {
                                            orIndex += 1;
                                        }
                                        //判断是否是同一个不同节点的ID
                                        lastTableId = specialitValidateInfo.Id;
                                        XmlNode pidNode = xmldoc.CreateElement("vl");
                                        XmlHelper.WriteNodeValue(pidNode, orIndex.ToString());
                                        XmlHelper.WriteAttribute(xmldoc, i.ToString(), pidNode, "id");
                                        string code = CheckAndGenerateUtil.GetColumnCode(specialitValidateInfo.Code, i);
                                        XmlHelper.WriteAttribute(xmldoc, code, pidNode, "key");
                                        // The argument order here differs from the other calls.
                                        // The attribute is named by AttributeNameInXml and holds
                                        // the literal text "parentkey".
                                        XmlHelper.WriteAttribute(xmldoc, "parentkey", pidNode, specialitValidateInfo.AttributeNameInXml);
                                        specialityNode.AppendChild(pidNode);
                                    }
                                }
                                // The row is appended even when it has no written cells, and p
                                // advances once per row.
                                newnode.AppendChild(specialityNode);
                                p += 1;
                            }
                        }
                    }

                    // The attachments table is always appended, even when there are no attachment
                    // files.
                    var miscNode = xmldoc.CreateElement("qtTbl");
                    miscNode.SetAttribute("id", "attachs");
                    miscNode.SetAttribute("name", System.Security.SecurityElement.Escape("附件材料"));
                    xholeBasenode.AppendChild(miscNode);
                    // Attachment rows are numbered from 1, independently of the table rows above.
                    p = 1;
                    foreach (var item in currentProjectInfo.AttachmentFileInfoList)
                    {
                        XmlNode attachNode = xmldoc.CreateElement("attribute");
                        XmlHelper.WriteAttribute(xmldoc, p.ToString(), attachNode, "id");
                        string Jgcode = CheckAndGenerateUtil.GetJGCode(p);
                        XmlHelper.WriteAttribute(xmldoc, Jgcode, attachNode, "key");

                        XmlNode fileNode = xmldoc.CreateElement("vl");
                        XmlHelper.WriteAttribute(xmldoc, "1", fileNode, "id");
                        string code = CheckAndGenerateUtil.GetColumnCode("attachs", 1);
                        XmlHelper.WriteAttribute(xmldoc, code, fileNode, "key");
                        XmlHelper.WriteAttribute(xmldoc, "withinfolder", fileNode, "name");

                        // The first cell, named withinfolder, holds the row's sequence number p.
                        XmlHelper.WriteNodeValue(fileNode, p.ToString());
                        attachNode.AppendChild(fileNode);

                        fileNode = xmldoc.CreateElement("vl");
                        XmlHelper.WriteAttribute(xmldoc, "2", fileNode, "id");
                        code = CheckAndGenerateUtil.GetColumnCode("attachs", 2);
                        XmlHelper.WriteAttribute(xmldoc, code, fileNode, "key");
                        XmlHelper.WriteAttribute(xmldoc, "name", fileNode, "name");
                        XmlHelper.WriteNodeValue(fileNode, item.FileName + "(" + item.FileFormat);
                        attachNode.AppendChild(fileNode);

                        fileNode = xmldoc.CreateElement("vl");
                        XmlHelper.WriteAttribute(xmldoc, "3", fileNode, "id");
                        code = CheckAndGenerateUtil.GetColumnCode("attachs", 3);
                        XmlHelper.WriteAttribute(xmldoc, code, fileNode, "key");
                        XmlHelper.WriteAttribute(xmldoc, "type", fileNode, "name");
                        // The third cell, named type, holds the file's type text.
                        XmlHelper.WriteNodeValue(fileNode, item.FileTypeStr);
                        attachNode.AppendChild(fileNode);

                        miscNode.AppendChild(attachNode);
                        p += 1;
                    }
                    // Overwrites destPath. This is reached only if every earlier step succeeded,
                    // so a failure leaves the original file as it was.
                    xmldoc.Save(destPath);
                    result = true;
                }

            }
            catch (Exception ex)
            {
                // The log gets the full exception text, while the caller receives only ex.Message.
                // The lock is released as the exception leaves the lock block.
                LogHelper.WriteLog("错误信息：" + ex);
                errorMsg = ex.Message;
                return false;
            }
            return result;
        }
        /// <summary>
        /// 生成投标文件的XML文件
        /// </summary>
        /// <param name="errorMsg">传出异常信息</param>
        /// <param name="currentProjectInfo">当前项目文件信息对象</param>
        /// <param name="destPath">XML文件的存储路径</param>
        /// <param name="xElementConfig">配置文件所对应的Element对象</param>
        /// <param name="validInfoList">控件的附加信息列表</param>
        /// <param name="validTableList">表格的附加信息列表</param>
        /// <param name="templateXmlPath">模板XML文件路径</param>
        /// <param name="SelectList">下拉框属性列表</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig
            , ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null
            , BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Same contract as GenerateFile: true only after a successful save, and errorMsg is
            // set only when an exception is caught.
            var result = false;
            errorMsg = "";
            try
            {
                // Holds the same static lock as GenerateFile, so the two methods never edit files
                // at the same time.
                lock (obj)
                {
                    var xmldoc = new XmlDocument();
                    // External DTDs and entities are not resolved while loading, as in
                    // GenerateFile.
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(destPath);
                    var root = xmldoc.DocumentElement;
                    if (root == null)
                    {
                        return result;
                    }
                    var BidSignSolut = xElementConfig.Attribute("oriSolutionKey") == null ? "" : xElementConfig.Attribute("oriSolutionKey").Value;
                    var CompVersion = xElementConfig.Attribute("BidSignCAData") == null ? "" : xElementConfig.Attribute("BidSignCAData").Value;
                    var assembly = System.Reflection.Assembly.GetEntryAssembly();
                    var version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
                    var CompanyName = string.Empty;
                    // The company name is the first AssemblyCompanyAttribute on the entry
                    // assembly. It stays empty when there is no such attribute.
                    if (assembly != null)
                    {
                        var attribute = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                        if (attribute.Length != 0)
                        {
                            CompanyName = ((System.Reflection.AssemblyCompanyAttribute)attribute[0]).Company;
                        }
                    }
                    root.SetAttribute("CompName", CompanyName);//该属性为控件生成为标准xml文件的公司名称
                    root.SetAttribute("envCpu", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    root.SetAttribute("envMac", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    root.SetAttribute("envDsk", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    root.SetAttribute("createFileTime", DateTime.Now.ToString("yyyy-MM-dd"));
                    // tmplKey is taken from related package templates instead of from config.json.
                    // Each subfolder of BaseDir\关联包模板 is visited, and a later folder with a
                    // non-empty key overwrites an earlier one. Without that folder, no tmplKey is
                    // written here.
                    if (Directory.Exists(currentProjectInfo.BaseDir + "\\关联包模板"))
                    {
                        foreach (string dir in Directory.GetDirectories(currentProjectInfo.BaseDir + "\\关联包模板", "*").ToList())
                        {

                            // Only the first XML file in each folder is read. A folder without one
                            // yields null, File.Exists returns false, and the folder is skipped.
                            string file = Directory.EnumerateFiles(dir, "*.xml").FirstOrDefault();
                            if (File.Exists(file))
                            {
                                // Reads the tmplKey attribute from the root of that template file.
                                var packBidSignSolut = XmlHelper.GetXmlAttributeValue(XElement.Load(file), "tmplKey");
                                if (!string.IsNullOrEmpty(packBidSignSolut))
                                {
                                    root.SetAttribute("tmplKey", packBidSignSolut);
                                }
                            }
                        }
                    }
                    // From here on, the method repeats GenerateFile's body. A change to the output
                    // layout has to be made in both methods to keep the two files consistent.
                    var xholeBasenode = root.SelectSingleNode("BidderBaseInfo");
                    xholeBasenode.RemoveAll();
                    foreach (var infoitem in currentProjectInfo.ProjectInfoList)
                    {
                        var item = infoitem;
                        // A non-empty value needs a matching validation entry here too, or the
                        // call fails.
                        var toValidInfo = validInfoList.FirstOrDefault(v => v.Id == item.Id);
                        var newNode = xmldoc.CreateElement("quote");
                        newNode.SetAttribute("wdFldNm", item.WordFieldName);
                        newNode.SetAttribute("name", System.Security.SecurityElement.Escape(item.Name));
                        newNode.SetAttribute("sync", string.IsNullOrEmpty(item.SyncFieldName) ? "" : item.SyncFieldName.Split(',')[0]);
                        xholeBasenode.AppendChild(newNode);
                        if (string.IsNullOrEmpty(item.Value))
                        {
                            XmlHelper.WriteNodeValue(newNode, item.Value);
                        }
                        else if (toValidInfo.Type.Contains("DateTime"))
                        {
                            if (toValidInfo.Type == "DateTime")
                            {
                                XmlHelper.WriteNodeValue(newNode, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(newNode, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd"));
                            }
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(newNode, item.Value);
                        }
                    }
                    var orIndex = 0;
                    var lastTableId = "";
                    var pid = "";
                    var p = 1;
                    var p1 = "";
                    foreach (var item in currentProjectInfo.ProjectTableList)
                    {
                        var newnode = xmldoc.CreateElement("qtTbl");
                        newnode.SetAttribute("id", item.Code);
                        newnode.SetAttribute("name", System.Security.SecurityElement.Escape(item.Name));
                        newnode.SetAttribute("sync", string.IsNullOrEmpty(item.SyncFieldName) ? "" : item.SyncFieldName.Split(',')[0]);
                        xholeBasenode.AppendChild(newnode);
                        // Same rule as in GenerateFile: consecutive or-tables with equal Code keep
                        // counting rows instead of restarting at 1.
                        if (!item.IsOr || p1 != item.Code)
                        {
                            p = 1;
                        }
                        p1 = item.Code;

                        if (item.TabRows != null)
                        {
                            foreach (var specialityInfo in item.TabRows)
                            {
                                // Looked up by the table's Id, so all rows of the table share one
                                // entry, which must exist when cells are written.
                                var specialitValidateInfo =
                                    validTableList.FirstOrDefault(t => t.Id == item.Id);
                                XmlNode specialityNode = xmldoc.CreateElement("attribute");
                                XmlHelper.WriteAttribute(xmldoc, p.ToString(), specialityNode, "id");
                                string Jgcode = CheckAndGenerateUtil.GetJGCode(p);
                                XmlHelper.WriteAttribute(xmldoc, Jgcode, specialityNode, "key");
                                if (specialityInfo.TabRows != null)
                                {
                                    var i = 1;
                                    foreach (var reinfo in specialityInfo.TabRows)
                                    {
                                        //对应查找额外的条件
                                        var re = reinfo;

                                        // Hidden cells and cells without a validation entry are
                                        // skipped without advancing i.
                                        var validinfo = validInfoList.FirstOrDefault(v => v.Id == re.Key);
                                        if (validinfo == null || validinfo.IsHide)
                                        {
                                            continue;
                                        }
                                        XmlNode reNode = xmldoc.CreateElement("vl");
                                        if (validinfo.TypeInword == "radio")
                                        {
                                            var b = re.Value != null && !string.IsNullOrEmpty(re.Value.Value) && re.Value.Value.ToLower() == "true" ? true : false;
                                            XmlHelper.WriteNodeValue(reNode, b ? "true" : "false");
                                        }
                                        else if (item.IsOr && validinfo.Identity == "true")
                                        {
                                            XmlHelper.WriteNodeValue(reNode, p.ToString());
                                        }
                                        else if (re.Value != null && !string.IsNullOrEmpty(re.Value.Value))
                                        {

                                            DateTime td;
                                            // Date parsing failures fall through to writing the
                                            // raw text.
                                            if (validinfo.Type == "DateTime" && DateTime.TryParse(re.Value.Value, out td))
                                            {

                                                XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else if (validinfo.Type == "DateHour" && DateTime.TryParse(re.Value.Value, out td))
                                            {

                                                if (!string.IsNullOrEmpty(validinfo.OutputFormat))
                                                {
                                                    XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString(validinfo.OutputFormat));
                                                }
                                                else
                                                {
                                                    XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString("yyyy-MM-dd HH:00:00"));
                                                }
                                            }
                                            else if (validinfo.Type == "Date" && DateTime.TryParse(re.Value.Value, out td))
                                            {

                                                XmlHelper.WriteNodeValue(reNode,
                                                    td.ToString("yyyy-MM-dd"));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(reNode,
                                                    re.Value.Value);
                                            }
                                        }
                                        else if (validinfo.Type == "PipeType" || (validinfo.InputValid ?? "").Contains("PipeType"))
                                        {
                                            if ((validinfo.OutputFormat ?? "") == "Grounded")
                                                XmlHelper.WriteNodeValue(reNode,
                                                    "Grounded");
                                        }
                                        XmlHelper.WriteAttribute(xmldoc, i.ToString(), reNode, "id");
                                        string code = CheckAndGenerateUtil.GetColumnCode(specialitValidateInfo.Code, i);
                                        XmlHelper.WriteAttribute(xmldoc, code, reNode, "key");

                                        XmlHelper.WriteAttribute(xmldoc, re.Value == null ? "" : re.Value.Name, reNode, "name");
                                        XmlHelper.WriteAttribute(xmldoc, string.IsNullOrEmpty(validinfo.SyncFieldName) ? "" : validinfo.SyncFieldName.Split(',')[0], reNode, "sync");

                                        specialityNode.AppendChild(reNode);
                                        i += 1;
                                    }
                                    // Or-group rows get the extra trailing cell, numbered as in
                                    // GenerateFile.
                                    if (specialitValidateInfo.IsOr == "true")
                                    {
                                        if (pid != specialitValidateInfo.PId)
                                        {
                                            orIndex = 0;
                                        }
                                        pid = specialitValidateInfo.PId;
                                        if (lastTableId != specialitValidateInfo.Id)
                                        {
                                            orIndex += 1;
                                        }
                                        //判断是否是同一个不同节点的ID
                                        lastTableId = specialitValidateInfo.Id;
                                        XmlNode pidNode = xmldoc.CreateElement("vl");
                                        XmlHelper.WriteNodeValue(pidNode, orIndex.ToString());
                                        XmlHelper.WriteAttribute(xmldoc, i.ToString(), pidNode, "id");
                                        string code = CheckAndGenerateUtil.GetColumnCode(specialitValidateInfo.Code, i);
                                        XmlHelper.WriteAttribute(xmldoc, code, pidNode, "key");
                                        XmlHelper.WriteAttribute(xmldoc, "parentkey", pidNode, specialitValidateInfo.AttributeNameInXml);
                                        specialityNode.AppendChild(pidNode);
                                    }
                                }
                                newnode.AppendChild(specialityNode);
                                p += 1;
                            }
                        }
                    }

                    // The attachments table is appended even when the list is empty.
                    var miscNode = xmldoc.CreateElement("qtTbl");
                    miscNode.SetAttribute("id", "attachs");
                    miscNode.SetAttribute("name", System.Security.SecurityElement.Escape("附件材料"));
                    xholeBasenode.AppendChild(miscNode);
                    p = 1;
                    foreach (var item in currentProjectInfo.AttachmentFileInfoList)
                    {
                        XmlNode attachNode = xmldoc.CreateElement("attribute");
                        XmlHelper.WriteAttribute(xmldoc, p.ToString(), attachNode, "id");
                        string Jgcode = CheckAndGenerateUtil.GetJGCode(p);
                        XmlHelper.WriteAttribute(xmldoc, Jgcode, attachNode, "key");

                        XmlNode fileNode = xmldoc.CreateElement("vl");
                        XmlHelper.WriteAttribute(xmldoc, "1", fileNode, "id");
                        string code = CheckAndGenerateUtil.GetColumnCode("attachs", 1);
                        XmlHelper.WriteAttribute(xmldoc, code, fileNode, "key");
                        XmlHelper.WriteAttribute(xmldoc, "withinfolder", fileNode, "name");

                        XmlHelper.WriteNodeValue(fileNode, p.ToString());
                        attachNode.AppendChild(fileNode);

                        fileNode = xmldoc.CreateElement("vl");
                        XmlHelper.WriteAttribute(xmldoc, "2", fileNode, "id");
                        code = CheckAndGenerateUtil.GetColumnCode("attachs", 2);
                        XmlHelper.WriteAttribute(xmldoc, code, fileNode, "key");
                        XmlHelper.WriteAttribute(xmldoc, "name", fileNode, "name");
                        XmlHelper.WriteNodeValue(fileNode, item.FileName + "(" + item.FileFormat);
                        attachNode.AppendChild(fileNode);

                        fileNode = xmldoc.CreateElement("vl");
                        XmlHelper.WriteAttribute(xmldoc, "3", fileNode, "id");
                        code = CheckAndGenerateUtil.GetColumnCode("attachs", 3);
                        XmlHelper.WriteAttribute(xmldoc, code, fileNode, "key");
                        XmlHelper.WriteAttribute(xmldoc, "type", fileNode, "name");
                        XmlHelper.WriteNodeValue(fileNode, item.FileTypeStr);
                        attachNode.AppendChild(fileNode);

                        miscNode.AppendChild(attachNode);
                        p += 1;
                    }
                    // The save happens only after the whole tree has been rebuilt, so a failure
                    // earlier leaves the file on disk untouched.
                    xmldoc.Save(destPath);
                    result = true;
                }

            }
            catch (Exception ex)
            {
                // Only the message is returned to the caller; the full exception goes to the log.
                errorMsg = ex.Message;
                LogHelper.WriteLog("错误信息：" + ex);
                return false;
            }
            return result;
        }
    }
}
