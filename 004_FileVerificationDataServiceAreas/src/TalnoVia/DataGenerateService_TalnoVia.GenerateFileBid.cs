/*
 * Stamps tool and machine details onto an existing XML data file, fills it from the current
 * project's entered values, and writes it back to the same path. A single method does all of this
 * in one pass. It loads the document, sets root attributes, and writes each project value to the
 * node its matching validation entry points at. It then lets CheckAndGenerateUtil add table data
 * and rebuilds a set of fixed "Form" rows. Which rows depends on how the project's update version
 * compares with "1.8". Everything from load to save runs inside a lock on _databaseSave, and any
 * exception turns into a false result with the message in errorMsg.
 */
using FileVerification.Common;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Windows;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.XPath;

namespace FileVerification.DataService.Areas.TalnoVia
{
    /// <summary>
    /// 中学数据导入
    /// </summary>
    public partial class DataGenerateService_TalnoVia : IDataGenerateService
    {
        /// <summary>
        /// Returns true only after the document at destPath has been changed and saved back to the
        /// same path. It returns false with errorMsg still empty when the loaded document has no
        /// root element, and false with the exception message when any step throws. The body reads
        /// only currentProjectInfo, destPath, xElementConfig, validInfoList and validTableList;
        /// bunchInfo, SelectList and templateXmlPath are accepted but not read. NoInlining stops
        /// the JIT from folding this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // As an out parameter errorMsg must be set on every path; it keeps this empty value
            // unless the catch block runs.
            errorMsg = "";
            // Stays false on the early-return path and becomes true only after Save succeeds.
            var isGenerateSuccess = false;

            try
            {
                // The whole load, modify and save sequence holds _databaseSave, so other code
                // locking the same object cannot read or write the file between this method's load
                // and its save.
                lock (_databaseSave)
                {
                    var document = new XmlDocument();
                    // Load throws on a missing or malformed file; the catch below turns that into
                    // a false result without touching the file.
                    document.Load(destPath);
                    var root = document.DocumentElement;
                    // Returning here leaves the file unchanged and errorMsg empty, so the caller
                    // sees false with no message.
                    if (root == null)
                    {
                        return isGenerateSuccess;
                    }
                    if (xElementConfig.Attribute(FormConstant.SaveXmlFileName) != null)
                    {
                        var fileName = xElementConfig.Attribute(FormConstant.SaveXmlFileName).Value;
                    }
                    if (xElementConfig.Attribute(FormConstant.SaveXmlNodePath) != null)
                    {
                        var xmlTableNodePath = xElementConfig.Attribute(FormConstant.SaveXmlNodePath).Value;
                    }
                    var version = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    // Company stays empty when there is no entry assembly or the assembly carries
                    // no AssemblyCompanyAttribute, and Platform is then written as an empty
                    // string.
                    var company = "";
                    var infoAssem = Assembly.GetEntryAssembly();
                    if (infoAssem != null)
                    {
                        // With inherit set to false only attributes declared on the assembly
                        // itself are returned, and the first one found supplies the company text.
                        var objsCompany = infoAssem.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                        if (objsCompany.Length > 0)
                            company = ((AssemblyCompanyAttribute)objsCompany[0]).Company;
                    }
                    //工具信息写入
                    root.SetAttribute("Platform", company);
                    // Each hardware string goes through XmlHelper.FormartXmlSpecString before it
                    // is set as a root attribute; CPU, network card and disk are read fresh on
                    // every call.
                    root.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    root.SetAttribute("NetWorkCard", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    root.SetAttribute("HardDisk", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // ExecTime uses the local clock in a fixed 24-hour pattern with seconds, so it
                    // does not depend on the machine's culture settings.
                    root.SetAttribute("ExecTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // The Guid is copied only when the current update version, converted to
                    // decimal, is at least 3.8 and the side file exists; a version that converts
                    // to 3.7 skips this block and leaves any existing Guid attribute as loaded.
                    if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 3.8M)
                    {
                        // The side file sits in BaseDir and is named "保存" plus the project code
                        // plus ".xml"; for a project code ABC the path ends in 保存ABC.xml.
                        var filePath = Path.Combine(currentProjectInfo.BaseDir, "保存" + currentProjectInfo.ProjectCode + ".xml");
                        if (File.Exists(filePath))
                        {
                            var xDoc = XDocument.Load(filePath);
                            // The Guid is read from the element that FormConstant.EditionNode
                            // selects in the side file, and that value overwrites the root's Guid
                            // attribute.
                            var guid = XmlHelper.GetXmlAttributeValue(xDoc.XPathSelectElement(FormConstant.EditionNode), "Guid");
                            root.SetAttribute("Guid", guid);
                        }
                    }
                    #region 解析常规列表控件数据
                    // When IsAcceptConsortium is false, a ProjectNumber entry carrying the project
                    // code is first put into ProjectInfoList, so that the loop below writes the
                    // project code like any other value.
                    if (!currentProjectInfo.IsAcceptConsortium)
                    {
                        var projectCodeInfo = new ProjectNumberInfo
                                                  {
                                                      Name = "ProjectNumber"
                                                  };
                        // The matching validation entry is found either by its fixed node path or
                        // by the LinkID/ID pair; only its Id is used, and only when a new entry
                        // has to be created.
                        var projectCodeInfoVaild =
                            validInfoList.FirstOrDefault(
                                valid =>
                                valid.XmlNodePath == "/Form/Edition/Section/Selectfile/ProjectCode" || (valid.LinkID == "ProjectCode" && valid.ID == "JSMRNR"));
                        // Only the first ProjectNumber entry is updated when several exist. Adding
                        // to ProjectInfoList changes the caller's BidderFileInfo, so the added
                        // entry is still there on later calls, which then take the update branch.
                        var temp1 = currentProjectInfo.ProjectInfoList.Where(p => p.Name == "ProjectNumber").FirstOrDefault();
                        if (temp1 == null)
                        {
                            projectCodeInfo.Id = projectCodeInfoVaild.Id;
                            projectCodeInfo.Value = currentProjectInfo.ProjectCode;
                            currentProjectInfo.ProjectInfoList.Add(projectCodeInfo);
                        }
                        else
                        {
                            temp1.Value = currentProjectInfo.ProjectCode;
                        }
                    }
                    //其它
                    foreach (var item in currentProjectInfo.ProjectInfoList)
                    {
                        // Each project item is paired with the first validation entry of the same
                        // Name. Items with no match, with IsEvaluate "0", or with an empty
                        // XmlNodePath are skipped and leave their node as loaded.
                        var valid = validInfoList.FirstOrDefault(p => p.Name == item.Name);
                        if (valid == null || valid.IsEvaluate == "0")
                        {
                            continue;
                        }
                        var path = valid.XmlNodePath;
                        if (string.IsNullOrEmpty(path))
                        {
                            continue;
                        }

                        // XmlHelper.MakeXPath receives the document and the configured path, and
                        // the node it returns receives the value; when it returns null the item is
                        // skipped.
                        var node = XmlHelper.MakeXPath(document, null, path);
                        if (node == null)
                        {
                            continue;
                        }
                        // Hidden items that carry a LinkID are not written. The exception is a
                        // "文件" type entry whose XmlSaveType is not "1", which is still written
                        // even when hidden.
                        if (!string.IsNullOrEmpty(valid.LinkID) && item.IsHide && !(valid.Type == "文件" && valid.XmlSaveType != "1")) continue;
                        // Null or empty values are written as they are before any date handling,
                        // because Convert.ToDateTime would fail on empty text.
                        if (string.IsNullOrEmpty(item.Value))
                        {
                            XmlHelper.WriteNodeValue(node, item.Value);
                        }
                        else if (valid.Type.Contains("时间"))
                        {
                            // Types containing "时间" are parsed as dates. The exact type "时间"
                            // writes date only, as yyyy-MM-dd, while any longer type containing it
                            // also writes time with seconds. An unparseable value throws, and the
                            // whole generation ends in the catch without saving.
                            if (valid.Type == "时间")
                            {
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd"));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(node, item.Value);
                        }
                    }
                    #endregion

                    // Table data is written into the same in-memory document after the simple
                    // fields and before the fixed rows, so all changes reach disk together in the
                    // single Save at the end.
                    CheckAndGenerateUtil.GenerateProjectTables(document, xElementConfig, validInfoList, validTableList, currentProjectInfo); //报价表、材料表数据

                    // The result of comparing the current update version with "1.8" selects one of
                    // two layouts. The true branch rebuilds Ownprojectplanlist and updates the
                    // Projectinfoa and Projectinfob rows; the false branch rebuilds Projectinfo
                    // and Projectinfoc and empties the WHFileNode elements.
                    if (FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.8", false))
                    {
                        var _Section = document.SelectSingleNode("/Form/Edition/Section/Ownprojectplanlist");
                        if (_Section != null)
                        {
                            // Clearing InnerXml removes all existing child rows but keeps the
                            // section's own attributes, so every run leaves exactly one rebuilt
                            // Form row instead of adding another row.
                            _Section.InnerXml = string.Empty;
                            //文件类型有版本更新，原版本文件不存在该节点
                            int idx = 1;
                            // The single row gets SeqNo 1 and a JGCode taken from
                            // CheckAndGenerateUtil.GetJGCode(1).
                            var jgElement = document.CreateElement("Form");
                            XmlHelper.WriteAttribute(document, idx.ToString(), jgElement, "SeqNo");
                            var jgCode = CheckAndGenerateUtil.GetJGCode(idx);
                            XmlHelper.WriteAttribute(document, jgCode, jgElement, "JGCode");
                            var jg_CodeNode = document.CreateElement("JGFrom");
                            // Each field value is the Value of the first ProjectInfoList entry
                            // whose Name matches exactly; when no entry matches, null is passed to
                            // WriteNodeValue.
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("ManageCode"))
                            .Select(p => p.Value).FirstOrDefault());
                            // Child fields are numbered by position through lc_idx, and each also
                            // gets ModifyFlag "0" and its XmlSaveField name. In this branch the
                            // order runs from JGFrom 1 through JGName 2, JGProperty 3, JGstructure
                            // 4, JGcategory 5, JGrank 6, JGfloor 7, JGarea 8 and JGhigh 9 to
                            // JGQDate 10. Moving a block or dropping an increment shifts every
                            // later SeqNo.
                            int lc_idx = 1;
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JGMC", jg_CodeNode, "XmlSaveField"); //ShortName
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGName");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JSMC", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("ManageProjectName"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGProperty");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JSXZ", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("ProjectType"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGstructure");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JGLX", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("structure"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGcategory");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "GCLB", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_type"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGrank");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "ProjectLevel", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_level"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;


                            jg_CodeNode = document.CreateElement("JGfloor");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "Floors", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_floor"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;


                            jg_CodeNode = document.CreateElement("JGarea");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JSMJ", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_buildingProject"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGhigh");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JGGD", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_structuralHeight"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGQDate");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "QDRQ", jg_CodeNode, "XmlSaveField");
                            // The date comes from the first entry whose name contains
                            // "SelectTime". Here TryParse is used, so an unparseable value just
                            // leaves JGQDate empty instead of throwing; the Projectinfo branch
                            // below uses Parse, which does throw.
                            var temp = currentProjectInfo.ProjectInfoList.Where(p => p.Name.Contains("SelectTime")).Select(p => p.Value).FirstOrDefault();
                            DateTime selectDate;
                            if (!string.IsNullOrEmpty(temp) && DateTime.TryParse(temp, out selectDate))
                            {
                                XmlHelper.WriteNodeValue(jg_CodeNode, selectDate.ToString("yyyy-MM-dd"));
                            }
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;
                            // The row is attached to the section only after all ten child fields
                            // have been appended to it.
                            _Section.AppendChild(jgElement);
                        }

                        // The structure value is copied into every existing Form row under
                        // Projectinfoa and Projectinfob. An existing JGstructure child is
                        // overwritten and a missing one is appended, so each row ends with exactly
                        // one such node only if it had at most one before.
                        var structure = currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("structure"))
                            .Select(p => p.Value).FirstOrDefault();
                        foreach (XmlNode formNode in document.SelectNodes("/Form/Edition/Section/Projectinfoa/Form"))
                        {
                            var structureNode = formNode.SelectSingleNode("JGstructure");
                            if (structureNode != null)
                            {
                                XmlHelper.WriteNodeValue(structureNode, structure);
                            }
                            else
                            {
                                var newStructureNode = document.CreateElement("JGstructure");
                                // A newly created JGstructure under Projectinfoa always gets SeqNo
                                // "1", whatever its position in the row, while those under
                                // Projectinfob get "2".
                                XmlHelper.WriteAttribute(document, "1", newStructureNode, "SeqNo");
                                XmlHelper.WriteAttribute(document, "0", newStructureNode, "ModifyFlag");
                                XmlHelper.WriteAttribute(document, "JGLX", newStructureNode, "XmlSaveField");
                                XmlHelper.WriteNodeValue(newStructureNode, structure);
                                formNode.AppendChild(newStructureNode);
                            }
                        }
                        foreach (XmlNode formNode in document.SelectNodes("/Form/Edition/Section/Projectinfob/Form"))
                        {
                            var structureNode = formNode.SelectSingleNode("JGstructure");
                            if (structureNode != null)
                            {
                                XmlHelper.WriteNodeValue(structureNode, structure);
                            }
                            else
                            {
                                var newStructureNode = document.CreateElement("JGstructure");
                                XmlHelper.WriteAttribute(document, "2", newStructureNode, "SeqNo");
                                XmlHelper.WriteAttribute(document, "0", newStructureNode, "ModifyFlag");
                                XmlHelper.WriteAttribute(document, "JGLX", newStructureNode, "XmlSaveField");
                                XmlHelper.WriteNodeValue(newStructureNode, structure);
                                formNode.AppendChild(newStructureNode);
                            }
                        }
                    }
                    else
                    {
                        // In this layout Projectinfo is cleared and rebuilt as one Form row, also
                        // with SeqNo 1 and the JGCode from GetJGCode(1).
                        var _Project = document.SelectSingleNode("/Form/Edition/Section/Projectinfo");
                        if (_Project != null)
                        {
                            _Project.InnerXml = string.Empty;
                            int idx = 1;
                            var jgElement = document.CreateElement("Form");
                            XmlHelper.WriteAttribute(document, idx.ToString(), jgElement, "SeqNo");
                            var jgCode = CheckAndGenerateUtil.GetJGCode(idx);
                            XmlHelper.WriteAttribute(document, jgCode, jgElement, "JGCode");
                            var jg_CodeNode = document.CreateElement("JGFrom");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("ManageCode"))
                            .Select(p => p.Value).FirstOrDefault());
                            // In this branch the child order is JGFrom 1, JGQDate 2, JGName 3,
                            // JGrank 4, JGcategory 5, JGfloor 6, JGarea 7, JGhigh 8, JGRemark 9,
                            // JGZP 10, JGGraduation 11, JGSCHZ 12, JGTD 13, JGProperty 14 and
                            // JGstructure 15.
                            int lc_idx = 1;
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JGMC", jg_CodeNode, "XmlSaveField");
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGQDate");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "QDRQ", jg_CodeNode, "XmlSaveField");
                            // The date again comes from the first entry whose name contains
                            // "SelectTime"; when none exists or its value is empty, JGQDate stays
                            // empty but is still appended.
                            var selectTime = currentProjectInfo.ProjectInfoList.Where(p => p.Name.Contains("SelectTime")).Select(p => p.Value).FirstOrDefault();
                            if (!string.IsNullOrEmpty(selectTime))
                            {
                                // DateTime.Parse throws on a non-empty value it cannot read, and
                                // that aborts the whole generation before Save, so the file on
                                // disk stays as it was.
                                XmlHelper.WriteNodeValue(jg_CodeNode, DateTime.Parse(selectTime).ToString("yyyy-MM-dd"));
                            }
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGName");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JSMC", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("ManageProjectName"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGrank");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "ProjectLevel", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_level"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGcategory");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "GCLB", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_type"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGfloor");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "Floors", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_floor"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGarea");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JSMJ", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_buildingProject"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGhigh");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JGGD", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_structuralHeight"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGRemark");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "BZ", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_remarks"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGZP");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JZMJ", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_laydown"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGGraduation");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "BYRQ", jg_CodeNode, "XmlSaveField");
                            // The graduation date is written only when the entry exists, is not
                            // empty, has a validation entry of the same Name and parses. Type "日期"
                            // uses OutputFormat when it is set and yyyy/MM/dd otherwise, and any
                            // other type uses yyyy-MM-dd. In every other case the node is appended
                            // empty.
                            var graduationDate = currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("GraduationDate")).FirstOrDefault();
                            if (graduationDate != null && !string.IsNullOrEmpty(graduationDate.Value))
                            {
                                var dateValid = validInfoList.FirstOrDefault(p => p.Name == graduationDate.Name);
                                DateTime date;
                                if (dateValid != null && DateTime.TryParse(graduationDate.Value, out date))
                                {
                                    if (dateValid.Type == "日期")
                                    {
                                        if (!string.IsNullOrEmpty(dateValid.OutputFormat))
                                        {
                                            XmlHelper.WriteNodeValue(jg_CodeNode, date.ToString(dateValid.OutputFormat));
                                        }
                                        else
                                        {
                                            XmlHelper.WriteNodeValue(jg_CodeNode, date.ToString("yyyy/MM/dd"));
                                        }
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(jg_CodeNode, date.ToString("yyyy-MM-dd"));
                                    }
                                }
                            }
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGSCHZ");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "YXJZMJ ", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_validLaydown"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGTD");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "TD", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("project_area"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGProperty");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JSXZ", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("ProjectType"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            lc_idx++;

                            jg_CodeNode = document.CreateElement("JGstructure");
                            XmlHelper.WriteAttribute(document, lc_idx.ToString(), jg_CodeNode, "SeqNo");
                            XmlHelper.WriteAttribute(document, "0", jg_CodeNode, "ModifyFlag");
                            XmlHelper.WriteAttribute(document, "JGLX", jg_CodeNode, "XmlSaveField");
                            XmlHelper.WriteNodeValue(jg_CodeNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name.Equals("structure"))
                                .Select(p => p.Value).FirstOrDefault());
                            jgElement.AppendChild(jg_CodeNode);
                            _Project.AppendChild(jgElement);
                        }

                        // Projectinfoc is cleared on every run and refilled with one Form row per
                        // attachment whose FileName is not empty; with no attachments it is left
                        // empty.
                        var jgija = document.SelectSingleNode("/Form/Edition/Section/Projectinfoc");
                        if (jgija != null)
                        {
                            jgija.InnerXml = string.Empty;
                            //文件类型有版本更新，原版本文件不存在该节点
                            if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                            {
                                // The idx counter supplies each row's SeqNo, its JGCode padded to
                                // three digits and its ReportType value, and it advances only for
                                // written rows. The first written attachment gets JGCode "001" and
                                // the twelfth gets "012"; entries with empty file names do not use
                                // up a number.
                                var idx = 1;
                                foreach (var item in currentProjectInfo.AttachmentFileInfoList.Where(p => !string.IsNullOrEmpty(p.FileName)))
                                {
                                    XmlNode newfileNode = document.CreateElement("Form");
                                    XmlHelper.WriteAttribute(document, idx.ToString(), newfileNode, "SeqNo");
                                    XmlHelper.WriteAttribute(document, idx.ToString().PadLeft(3, '0'), newfileNode, "JGCode");
                                    XmlNode fileNodePath = document.CreateElement("ReportType");
                                    XmlHelper.WriteAttribute(document, "Attachment", fileNodePath, "ID");
                                    XmlHelper.WriteAttribute(document, "0", fileNodePath, "ModifyFlag");
                                    XmlHelper.WriteAttribute(document, "BGLX", fileNodePath, "XmlSaveField");
                                    XmlHelper.WriteNodeValue(fileNodePath, idx.ToString());
                                    newfileNode.AppendChild(fileNodePath);
                                    idx++;

                                    fileNodePath = document.CreateElement("JGFrom");
                                    XmlHelper.WriteAttribute(document, "ManageCode", fileNodePath, "ID");
                                    XmlHelper.WriteAttribute(document, "0", fileNodePath, "ModifyFlag");
                                    XmlHelper.WriteAttribute(document, "JGMC", fileNodePath, "XmlSaveField");
                                    // JGFrom carries the attachment's file name, and the JGCode
                                    // child below always receives the same fixed text for every
                                    // row.
                                    XmlHelper.WriteNodeValue(fileNodePath, item.FileName);
                                    newfileNode.AppendChild(fileNodePath);

                                    fileNodePath = document.CreateElement("JGCode");
                                    XmlHelper.WriteAttribute(document, "Attachment", fileNodePath, "ID");
                                    XmlHelper.WriteAttribute(document, "0", fileNodePath, "ModifyFlag");
                                    XmlHelper.WriteAttribute(document, "JGBM", fileNodePath, "XmlSaveField");
                                    XmlHelper.WriteNodeValue(fileNodePath, "QH0001");
                                    newfileNode.AppendChild(fileNodePath);

                                    jgija.AppendChild(newfileNode);
                                }
                            }
                        }

                        // When any project entry name contains "SelectTime", every WHFileNode
                        // element under Attachment/Attachmentzl is emptied. Setting IsEmpty to
                        // true removes the element's children and makes it save as a self-closing
                        // tag, while its attributes remain.
                        if (currentProjectInfo.ProjectInfoList.Any(p => p.Name.Contains("SelectTime")))
                        {
                            foreach (XmlElement itemNode in document.SelectNodes("/Form/Edition/Section/Attachment/Attachmentzl/WHFileNode"))
                            {
                                itemNode.IsEmpty = true;
                            }
                        }
                    }
                    // Save overwrites the same file that was loaded; success is recorded only
                    // after the save returns.
                    document.Save(destPath);
                    isGenerateSuccess = true;

                }
            }
            catch (Exception ex)
            {
                // When the exception occurs before Save, the changes exist only in memory and the
                // file on disk is unchanged. The full exception text goes to the log, while the
                // caller receives only the message.
                errorMsg = ex.Message;
                LogHelper.WriteLog("生成数据存储XML文件异常-" + ex);
                return false;
            }
            // This point is reached only after a successful save, so the returned value is true
            // here.
            return isGenerateSuccess;
        }
    }
}
