/*
 * Fills an existing bid XML file at destPath with the data later steps need, saves it back in
 * place, and returns true on success. While holding a lock on the shared obj field, it loads the
 * document and stamps producer, hardware and production-time attributes on the root. When the
 * update version is at least 4.6 it copies BidVersion from the project's own XML, and it writes
 * each basic-info value to the XPath named by that value's ValidateInfo entry. Table data goes to
 * CheckAndGenerateUtil.GenerateProjectTables. A version check then picks one of two branches that
 * rebuild fixed sections. Any exception becomes false with errorMsg set, and only the final Save
 * writes to disk, so a failure before it leaves the file untouched.
 */
using FileVerification.Common;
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

namespace FileVerification.DataService.Areas.Valnovo
{
    public partial class DataGenerateService_Valnovo : IDataGenerateService
    {
        /// <summary>
        /// 生成电子标书（填充必要的信息，主要是解密、签名、时间戳用到的内容）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig,
            ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ThreadSafeObservableCollection<TableValidate> validTableList = null,
            BunchInfo bunchInfo = null,
            ThreadSafeObservableCollection<SelectInfo> SelectList = null,
            string templateXmlPath = "")
        {
            // res becomes true only after the document has been saved. The early return for a
            // missing root element therefore reports false while errorMsg stays empty.
            bool res = false;
            // errorMsg is an out parameter, so every path must assign it. It stays empty except in
            // the outer catch, where it receives the exception message.
            errorMsg = "";

            // This try covers everything below, including date-parse failures and the rethrown
            // basic-info errors. Any of them ends in the catch at the bottom, which returns false
            // before Save is reached.
            try
            {
                // The whole load, edit and save of destPath runs while holding obj. Another call
                // that locks the same object cannot read or overwrite the file halfway through
                // this sequence. Returning early from inside the lock still releases it.
                lock (obj)
                {
                    // The file is edited entirely in memory. Every change below stays in this
                    // XmlDocument until xmlDoc.Save runs at the end.
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(destPath);

                    XmlElement xmlNode = xmlDoc.DocumentElement;
                    if (xmlNode is null)
                        return res;

                    string leftTime = string.Empty;
                    if (xElementConfig.Attribute("LeftTime") != null)
                    {
                        leftTime = xElementConfig.Attribute("LeftTime").Value;
                    }

                    string leftNowTime = "";
                    if (xElementConfig.Attribute("LeftNowTime") != null)
                    {
                        leftNowTime = xElementConfig.Attribute("LeftNowTime").Value;
                    }
                    //投标端CA工具版本号
                    var version = Assembly.GetEntryAssembly().GetName().Version.ToString();

                    // companyInfo stays empty when there is no entry assembly or it carries no
                    // AssemblyCompanyAttribute. XMLProducerName is still written in that case,
                    // just with an empty value.
                    string companyInfo = string.Empty;//投标人名称
                    System.Reflection.Assembly exeAssembly = System.Reflection.Assembly.GetEntryAssembly();
                    if (exeAssembly != null)
                    {
                        // Inherited attributes are not searched (inherit is false). If several
                        // company attributes were present, only the first element of the returned
                        // array is used.
                        object[] attributes = exeAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                        if (attributes.Length > 0)
                        {
                            AssemblyCompanyAttribute assemblyCompanyAttribute = (AssemblyCompanyAttribute)attributes[0];
                            companyInfo = assemblyCompanyAttribute.Company;
                        }
                    }
                    // SetAttribute replaces an attribute of the same name if one exists. Running
                    // this method again on the same file therefore refreshes these root attributes
                    // instead of duplicating them.
                    xmlNode.SetAttribute("XMLProducerName", companyInfo);
                    // Each hardware identifier goes through XmlHelper.FormartXmlSpecString before
                    // it becomes a root attribute value. The same treatment is applied to the CPU,
                    // network card and disk values.
                    xmlNode.SetAttribute("XMLCpuId", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xmlNode.SetAttribute("XMLMACId", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xmlNode.SetAttribute("XMLDiskSerialNumber", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // The production time uses the machine's local clock and a 24-hour format. For
                    // example, 2:05:07 in the afternoon is written as "14:05:07" after the
                    // year-month-day part.
                    xmlNode.SetAttribute("XMLFileProductionTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    //投标文件版本号
                    if (currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.ToDecimal() >= 4.6M)
                    {
                        // The project XML is expected at BaseDir\XMLFile\<ProjectCode>.xml. If
                        // that file is absent, BidVersion is neither written nor changed, so any
                        // value already in the bid file stays.
                        var projectCodeXmlPath = Path.Combine(currentProjectInfo.BaseDir, @"XMLFile\" + currentProjectInfo.ProjectCode + @".xml");
                        if (File.Exists(projectCodeXmlPath))
                        {
                            // BidVersion is read from the TenderProject element found by XPath at
                            // the top of the project XML. It is then copied onto this document's
                            // root element.
                            var bidVersion = XmlHelper.GetXmlAttributeValue(XDocument.Load(projectCodeXmlPath).XPathSelectElement(@"TenderProject"), "BidVersion");
                            xmlNode.SetAttribute("BidVersion", bidVersion);
                        }
                    }

                    //基本信息
                    try
                    {
                        // Each project item is paired with its ValidateInfo by Id. FirstOrDefault
                        // means the first entry wins if validInfoList holds duplicate Ids. Items
                        // with no entry, and items whose entry has IsEvaluate "1", are left out of
                        // this loop entirely.
                        foreach (var item in currentProjectInfo.ProjectInfoList)
                        {
                            var info = validInfoList.FirstOrDefault(m => m.Id == item.Id);
                            if (info is null || info.IsEvaluate == "1")
                                continue;

                            // XmlNodePath is the XPath where the item's value goes. An empty path
                            // means the template has no place for this item, so it is skipped
                            // rather than treated as an error.
                            var xpath = info.XmlNodePath;
                            if (string.IsNullOrEmpty(xpath))//模板无此项
                                continue;

                            // The target node comes from XmlHelper.MakeXPath, resolved against the
                            // whole document since no context node is passed. When it yields null,
                            // the item is skipped and nothing else in the document changes.
                            var xpathNode = XmlHelper.MakeXPath(xmlDoc, null, xpath);
                            if (xpathNode == null)
                                continue;

                            // Skips hidden items that are linked (non-empty LinkID). The exception
                            // is a label whose XmlSaveType is not "1", which is still written.
                            // Skipped nodes keep whatever the template already held.
                            if (!string.IsNullOrEmpty(info.LinkID) && item.IsHide && (info.Type != "label" || info.XmlSaveType == "1"))
                            {
                                continue;
                            }

                            // A null or empty value is passed straight to WriteNodeValue. Empty
                            // input therefore never reaches Convert.ToDateTime, and the node's
                            // text is overwritten with the empty value.
                            if (string.IsNullOrEmpty(item.Value))
                            {
                                XmlHelper.WriteNodeValue(xpathNode, item.Value);
                            }
                            else
                            {
                                // Contains matches any type with "date" in its name, for example
                                // "datetime" as well as "date". Only the exact type "date" is
                                // reduced to year-month-day. A null Type throws here and ends the
                                // whole method with false.
                                if (info.Type.Contains("date"))
                                {
                                    if (info.Type == "date")
                                    {
                                        // Convert.ToDateTime parses with the current culture. If
                                        // it throws, the exception reaches the outer catch, so the
                                        // method returns false and nothing is saved.
                                        XmlHelper.WriteNodeValue(xpathNode, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd"));
                                    }
                                    else
                                    { 
                                        // Date-like types other than exactly "date" keep the time
                                        // of day in 24-hour form. A value parsed as half past nine
                                        // in the evening is written with "21:30:00" after the
                                        // date.
                                        XmlHelper.WriteNodeValue(xpathNode, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                                    }
                                }
                                else
                                {
                                    //添加节点
                                    XmlHelper.WriteNodeValue(xpathNode, item.Value);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // The exception is rethrown unchanged with its stack. The outer catch logs
                        // it and returns false, and the file is not saved.
                        throw;
                    }


                    //表格数据
                    CheckAndGenerateUtil.GenerateProjectTables(xmlDoc, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                    // The table data has already been written into xmlDoc at this point, whichever
                    // branch runs. SortIdxCompare decides, for the current update version against
                    // UpdateVersionType.SmartChongQing2021, whether the staff and Cbbdkmsmd
                    // sections are built. Otherwise the personnel and attachment sections are
                    // built.
                    if (FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, UpdateVersionType.SmartChongQing2021, false))
                    {
                        #region 专业人员

                        // Nothing in this section is written if the template lacks
                        // BusiStaffInfoSetList. Clearing InnerXml first removes every existing
                        // row. The list therefore ends with exactly one row, however many times
                        // the method runs.
                        var sfTechEquipment = xmlDoc.SelectSingleNode(@"/TenderProject/BusiCertificateService/BusiStaffInfoSetList");
                        if (sfTechEquipment != null)
                        {
                            //清除子节点
                            sfTechEquipment.InnerXml = string.Empty;

                            //配置行
                            int recordNum = 1;

                            // There is a single row with RecordNum 1. Its JGCode comes from
                            // CheckAndGenerateUtil.GetJGCode(1), unlike the attachment rows below,
                            // which pad the number themselves.
                            XmlNode root = xmlDoc.CreateElement("Row");
                            XmlHelper.WriteAttribute(xmlDoc, recordNum.ToString(), root, "RecordNum");
                            var jgNum = CheckAndGenerateUtil.GetJGCode(recordNum);
                            XmlHelper.WriteAttribute(xmlDoc, jgNum, root, "JGCode");

                            // The row gets ten columns with Index 1 to 10 in a fixed order: name,
                            // certificate number, project_pr_field3 through project_pr_field9,
                            // then validity. Each column takes the first matching item's value, or
                            // null if no item has that Id. Index comes from the running counter,
                            // so a column inserted in the middle renumbers every column after it.
                            XmlNode element = xmlDoc.CreateElement("Column");//姓名
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_important_customerName").Select(p => p.Value).FirstOrDefault());
                            int index = 1;
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");//专业人员证书编号
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_prCertificateNo").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_pr_field3").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_pr_field4").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_pr_field5").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_pr_field6").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_pr_field7").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_pr_field8").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_pr_field9").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");//有效期
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            // The validity value is looked up separately because it must be
                            // reformatted, not copied.
                            var sc = currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_prValidityExpirationDate").Select(p => p.Value).FirstOrDefault();
                            DateTime validity;
                            // TryParse follows the current culture. An unparseable or empty value
                            // leaves this column with no text but still appends it, so the row
                            // keeps all ten columns and no exception is raised.
                            if (!string.IsNullOrEmpty(sc) && DateTime.TryParse(sc, out validity))
                            {
                                XmlHelper.WriteNodeValue(element, validity.ToString("yyyy-MM-dd"));
                            }
                            root.AppendChild(element);
                            index++;
                            // The row is attached only after all its columns are built. Until then
                            // the new nodes are not part of the document tree.
                            sfTechEquipment.AppendChild(root);
                        }

                        #endregion

                        #region 公路建设项目投标人黑名单情况登记表

                        // One value is shared by every matching section below. If no item with
                        // this Id exists, values is null, and that null is written into each
                        // Cbbdkmsmd column.
                        var values = currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_security_lowestPriceExplain").Select(p => p.Value).FirstOrDefault();
                        // For each BusiProject node, an existing Column whose DataSource is
                        // Cbbdkmsmd is updated in place. Otherwise a new one is appended with an
                        // empty Index. A later run finds the appended column, so repeated runs do
                        // not add duplicates.
                        foreach (XmlNode item in xmlDoc.SelectNodes(@"/TenderProject/BusiCertificateService/BusiProject"))
                        {
                            var xmlNode1 = item.SelectSingleNode(@"Column[@DataSource='Cbbdkmsmd']");
                            if (xmlNode1 != null)
                            {
                                XmlHelper.WriteNodeValue(xmlNode1, values);
                            }
                            else
                            {
                                XmlElement xe = xmlDoc.CreateElement("Column");
                                XmlHelper.WriteAttribute(xmlDoc, "", xe, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "Cbbdkmsmd", xe, "DataSource");
                                XmlHelper.WriteAttribute(xmlDoc, "", xe, "Script");
                                XmlHelper.WriteNodeValue(xe, values);
                                item.AppendChild(xe);
                            }
                        }

                        // This applies the same update-or-append rule and the same value to every
                        // BusiLimitAndTenderInfo node.
                        foreach (XmlNode item in xmlDoc.SelectNodes(@"/TenderProject/BusiCertificateService/BusiLimitAndTenderInfo"))
                        {
                            var xmlNode1 = item.SelectSingleNode(@"Column[@DataSource='Cbbdkmsmd']");
                            if (xmlNode1 != null)
                            {
                                XmlHelper.WriteNodeValue(xmlNode1, values);
                            }
                            else
                            {
                                XmlElement xe = xmlDoc.CreateElement("Column");
                                XmlHelper.WriteAttribute(xmlDoc, "", xe, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "Cbbdkmsmd", xe, "DataSource");
                                XmlHelper.WriteAttribute(xmlDoc, "", xe, "Script");
                                XmlHelper.WriteNodeValue(xe, values);
                                item.AppendChild(xe);
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        #region 人员

                        // Without BusiPersonnelList this section writes nothing. Clearing InnerXml
                        // first leaves exactly one rebuilt row after each run.
                        var personnelList = xmlDoc.SelectSingleNode(@"/TenderProject/BusiBaseInfoService/BusiPersonnelList");
                        if (personnelList != null)
                        {
                            //清除子节点
                            personnelList.InnerXml = string.Empty;

                            //配置行
                            int recordNum = 1;

                            // As in the staff branch, there is a single row with RecordNum 1 and a
                            // JGCode from GetJGCode(1).
                            XmlNode root = xmlDoc.CreateElement("Row");
                            XmlHelper.WriteAttribute(xmlDoc, recordNum.ToString(), root, "RecordNum");
                            var jgNum = CheckAndGenerateUtil.GetJGCode(recordNum);
                            XmlHelper.WriteAttribute(xmlDoc, jgNum, root, "JGCode");

                            // Columns 1 to 11 take project_person_01 through project_person_11 and
                            // column 12 holds the graduation date. Columns 13 and 14 take
                            // project_person_13 and project_person_14, so the row always has at
                            // least fourteen columns.
                            XmlNode element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_01").Select(p => p.Value).FirstOrDefault());
                            int index = 1;
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            // The date for column 2 is handled apart from the plain copies because
                            // it must be reformatted to year-month-day.
                            var dateValue = currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_02").Select(p => p.Value).FirstOrDefault();
                            if (!string.IsNullOrEmpty(dateValue))
                            {
                                // Unlike the validity column in the other branch, this uses
                                // DateTime.Parse. A non-empty value that does not parse throws,
                                // the method returns false, and the file is not saved. An empty
                                // value just leaves the column blank.
                                XmlHelper.WriteNodeValue(element, DateTime.Parse(dateValue).ToString("yyyy-MM-dd"));
                            }
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_03").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_04").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_05").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_06").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_07").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_08").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_09").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_10").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_11").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");//毕业时间
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            // The whole item is fetched, not just its value, because its Id is
                            // needed to find the ValidateInfo that decides the output format.
                            var graduationDate = currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_graduationDate").FirstOrDefault();
                            if (graduationDate != null && !string.IsNullOrEmpty(graduationDate.Value))
                            {
                                var graduationInfo = validInfoList.FirstOrDefault(m => m.Id == graduationDate.Id);
                                DateTime graduationTime;
                                // The column stays blank when the item is missing or empty, when
                                // it has no ValidateInfo entry, or when its value does not parse.
                                // None of these cases throws.
                                if (graduationInfo != null && DateTime.TryParse(graduationDate.Value, out graduationTime))
                                {
                                    // For type "month", a non-empty OutputFormat wins; otherwise
                                    // "yyyy-MM" writes only the year and two-digit month. Every
                                    // other type gets year-month-day, with any time of day
                                    // dropped.
                                    if (graduationInfo.Type == "month")
                                    {
                                        if (!string.IsNullOrEmpty(graduationInfo.OutputFormat))
                                        {
                                            XmlHelper.WriteNodeValue(element, graduationTime.ToString(graduationInfo.OutputFormat));
                                        }
                                        else
                                        {
                                            XmlHelper.WriteNodeValue(element, graduationTime.ToString("yyyy-MM"));
                                        }
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(element, graduationTime.ToString("yyyy-MM-dd"));
                                    }
                                }
                            }
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_13").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            index++;
                            element = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                            XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                            XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_14").Select(p => p.Value).FirstOrDefault());
                            root.AppendChild(element);

                            // The fifteenth column is added whenever an item with this Id exists,
                            // even one with an empty value. The row therefore has 14 or 15 columns
                            // depending only on whether the Id is present.
                            if (currentProjectInfo.ProjectInfoList.Any(p => p.Id == "project_person_15"))
                            {
                                index++;
                                element = xmlDoc.CreateElement("Column");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), element, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                                XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                                XmlHelper.WriteNodeValue(element, currentProjectInfo.ProjectInfoList.Where(p => p.Id == "project_person_15").Select(p => p.Value).FirstOrDefault());
                                root.AppendChild(element);
                            }
                            personnelList.AppendChild(root);
                        }

                        #endregion

                        #region 附件

                        // The attachment list is cleared even when there are no attachments. With
                        // a null or empty AttachmentFileInfoList the element is left with no rows
                        // at all.
                        var attachmentList = xmlDoc.SelectSingleNode(@"/TenderProject/BusiBaseInfoService/BusiPersonnelAttachmentList");
                        if (attachmentList != null)
                        {
                            //清除子节点
                            attachmentList.InnerXml = string.Empty;

                            if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                            {
                                // Only attachments whose BelongToFileGuid is
                                // "file_person_attachment" become rows. Numbering counts just
                                // those, so skipped attachments leave no gaps.
                                int recordNum = 1;
                                foreach (var attachment in currentProjectInfo.AttachmentFileInfoList.Where(p => p.BelongToFileGuid == "file_person_attachment"))
                                {
                                    XmlNode root = xmlDoc.CreateElement("Row");
                                    XmlHelper.WriteAttribute(xmlDoc, recordNum.ToString(), root, "RecordNum");
                                    // JGCode is the record number left-padded with zeros to three
                                    // characters. 1 gives "001" and 12 gives "012", while 1234
                                    // stays "1234" because PadLeft never shortens.
                                    XmlHelper.WriteAttribute(xmlDoc, recordNum.ToString().PadLeft(3, '0'), root, "JGCode");

                                    XmlNode element = xmlDoc.CreateElement("Column");//序号
                                    XmlHelper.WriteAttribute(xmlDoc, "1", element, "Index");
                                    XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                                    XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                                    // The sequence column repeats the row's RecordNum. recordNum
                                    // is incremented only after this, so RecordNum, JGCode and
                                    // this column all carry the same number, and the next row
                                    // starts one higher.
                                    XmlHelper.WriteNodeValue(element, recordNum.ToString());
                                    root.AppendChild(element);
                                    recordNum++;

                                    element = xmlDoc.CreateElement("Column");//文件名
                                    XmlHelper.WriteAttribute(xmlDoc, "2", element, "Index");
                                    XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                                    XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                                    // The second column is the attachment's FileName as stored.
                                    XmlHelper.WriteNodeValue(element, attachment.FileName);
                                    root.AppendChild(element);

                                    element = xmlDoc.CreateElement("Column");
                                    XmlHelper.WriteAttribute(xmlDoc, "3", element, "Index");
                                    XmlHelper.WriteAttribute(xmlDoc, "", element, "DataSource");
                                    XmlHelper.WriteAttribute(xmlDoc, "", element, "Script");
                                    // The third column is always present but is written with an
                                    // empty value.
                                    XmlHelper.WriteNodeValue(element, "");
                                    root.AppendChild(element);

                                    attachmentList.AppendChild(root);
                                }
                            }
                        }

                        #endregion

                        // Self-closing is switched on by the mere presence of an item with this
                        // Id, whatever its value. This step runs only in this branch.
                        if (currentProjectInfo.ProjectInfoList.Any(p => p.Id == "project_xml_selfClosing"))
                        {
                            // The XPath matches every Column anywhere in the document that has no
                            // child nodes. That includes columns written by GenerateProjectTables
                            // and the basic-info loop, not only those built in this branch.
                            foreach (XmlElement emptyNode in xmlDoc.SelectNodes(@"//Column[not(node())]"))
                            {
                                // Setting IsEmpty on an element with no children makes it
                                // serialize as a self-closing tag, <Column ... />, instead of an
                                // open and close pair. Its attributes are unchanged.
                                emptyNode.IsEmpty = true;
                            }
                        }
                    }

                    // The document is written back over the same path it was loaded from. This is
                    // the only write to disk, and it is reached only after every step above has
                    // succeeded.
                    xmlDoc.Save(destPath);
                    res = true;
                }
            }
            catch (Exception ex)
            {
                // Only the message goes back to the caller, while the full exception text,
                // including the stack trace, goes to the log. Because Save is the last step, any
                // failure before it leaves the file on disk as it was loaded.
                errorMsg = ex.Message;
                //记录日志
                LogHelper.WriteLog("生成xml封装时出错：" + ex);
                return false;
            }
            // Reached after the lock is released. res is true here because the only other way out
            // of the try is the early return when the document has no root element.
            return res;
        }
    }

}
