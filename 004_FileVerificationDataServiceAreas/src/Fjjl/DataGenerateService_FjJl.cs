/*
 * Fills an existing bid XML file at destPath with project data, host hardware details and table
 * rows, then saves it back over the same path. GenerateFile holds a static lock for the whole run.
 * It copies tech-article scores into project fields, writes scalar fields through XPath bindings
 * from validInfoList, and builds a separate evaluation document with GenerateZzTableByProjectNew,
 * whose XML it embeds into zz nodes. It then rebuilds configured tables and the attachment table.
 * GenerateFileBid runs a similar pass without the lock, hands table rows to
 * WriteDataForEvaAndTechInfo, and may add one client-table row. Both log any exception, return
 * false with errorMsg set, and update the caller's ProjectInfoList entries in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.Common;
using System.IO;
using System.Reflection;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl;

namespace FileVerification.DataService.Areas.Fjjl
{
    /// <summary>
    /// 附件二林省
    /// </summary>
    public class DataGenerateService_FjJl : IDataGenerateService
    {
        /// <summary>
        /// Static, so one lock is shared by every instance. GenerateFile calls therefore run one at
        /// a time in the process, including their writes to the per-project temp file under
        /// Data/Temp. GenerateFileBid does not take this lock.
        /// </summary>
        private static readonly object objLock = new Object();
        /// <summary>
        /// destPath must already hold a loadable XML document; it is read, filled and saved back to
        /// the same path. Returns true only after Save succeeds. Any exception raised anywhere
        /// inside, including one rethrown from the field-writing block, reaches the outer catch.
        /// There it is logged, its message goes into errorMsg, and the method returns false. The
        /// related temp file is written under the application base directory.
        /// </summary>
        public bool GenerateFile(out string errorMsg
            , BidderFileInfo currentProjectInfo
            , string destPath
            , XElement xElementConfig
            , ThreadSafeObservableCollection<ValidateInfo> validInfoList
            , ThreadSafeObservableCollection<TableValidate> validTableList = null
            , BunchInfo bunchInfo = null
            , ThreadSafeObservableCollection<SelectInfo> SelectList = null,string templateXmlPath="")
        {

            // Stays false unless every step up to the final Save completes.
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                // The lock spans everything from Load to Save, so a second caller waits until the
                // whole file and its temp table document are written.
                lock (objLock)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // Throws if the file is missing or not well-formed XML. The outer catch turns
                    // that into a false return.
                    xmlDoc.Load(destPath);

                    // The root element receives the company, hardware and timestamp attributes
                    // written below.
                    XmlElement rootXmlElement = xmlDoc.DocumentElement;
                    //开始时间
                    var start = xElementConfig.Attribute("startTime") != null ? xElementConfig.Attribute("startTime").Value : "";
                    //结束时间
                    var end = xElementConfig.Attribute("endTime") != null ? xElementConfig.Attribute("endTime").Value : "";

                    //版本
                    var currentVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    //生成开发商
                    string company = "";
                    // company stays empty when there is no entry assembly or when it carries no
                    // AssemblyCompanyAttribute.
                    Assembly ass = Assembly.GetEntryAssembly();
                    if (ass != null)
                    {
                        // Passing false skips inherited attributes. Only the first returned
                        // attribute's Company value is used.
                        object[] objs = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (objs != null && objs.Length > 0)
                        {
                            company = ((AssemblyCompanyAttribute)objs[0]).Company;
                        }
                    }
                    //添加开发商
                    rootXmlElement.SetAttribute("company", company);
                    //添加cpu
                    rootXmlElement.SetAttribute(XmlConstCommon.XmlCPUInfo, XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    //添加网卡
                    rootXmlElement.SetAttribute(XmlConstCommon.XmlNetworkCardInfo, XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    //添加硬盘
                    rootXmlElement.SetAttribute(XmlConstCommon.XmlDiskInfo, XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // The attribute named by XmlVersionValue receives the current local time in
                    // the send-time format, not an assembly version.
                    rootXmlElement.SetAttribute(XmlConstCommon.XmlVersionValue, DateTime.Now.ToString(XmlConstCommon.XmlSendTimeFormatter));
                    //投标保证金账号单位
                    foreach (var item in currentProjectInfo.TechArticlesList)
                    {
                        // For items whose Name matches the bid constant, ScoreLow goes to the
                        // first and third named project fields and ScoreHeight to the second and
                        // fourth. The performance and invoice branches below follow the same
                        // pattern. Fields that are absent are skipped. If several items share a
                        // Name, later items overwrite earlier ones. This runs before the field
                        // loop, so the copied values reach the XML in that loop.
                        if (item.Name == XmlConstCommon.iXmlBid)
                        {
                            // FirstOrDefault means only the first ProjectInfoList entry with this
                            // WordFieldName is updated. Duplicate field names after it keep their
                            // old values.
                            var xmlProject = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "TBBZJZZDW");
                            if (xmlProject != null)
                            {
                                xmlProject.Value = item.ScoreLow;
                            }
                            var xmlProject2 = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "FJTBZDGGDXJE");
                            if (xmlProject2 != null)
                            {
                                xmlProject2.Value = item.ScoreHeight;
                            }
                            // The variable is reused for the second pair of fields. The same
                            // ScoreLow/ScoreHeight split applies as for the first pair.
                            xmlProject =currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "TBBZJZZ");
                            if (xmlProject != null)
                            {
                                xmlProject.Value = item.ScoreLow;
                            }
                            xmlProject2 = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "BXFJTBBZDXX");
                            if (xmlProject2 != null)
                            {
                                xmlProject2.Value = item.ScoreHeight;
                            }
                        }
                        else if (item.Name == XmlConstCommon.iXmlPerformance)
                        {
                            // Performance branch. The first and third named fields take ScoreLow,
                            // the second and fourth take ScoreHeight.
                            var xmlProject = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "LXHTJELL");
                            if (xmlProject != null)
                            {
                                xmlProject.Value = item.ScoreLow;
                            }
                            var xmlProject2 = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "LXHTJEGGDX");
                            if (xmlProject2 != null)
                            {
                                xmlProject2.Value = item.ScoreHeight;
                            }
                            xmlProject = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "LXHTZDJELL");
                            if (xmlProject != null)
                            {
                                xmlProject.Value = item.ScoreLow;
                            }
                            xmlProject2 = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "ZDLXHTJEGGDX");
                            if (xmlProject2 != null)
                            {
                                xmlProject2.Value = item.ScoreHeight;
                            }
                        }
                        else if (item.Name == XmlConstCommon.iXmlInvoice)
                        {
                            // Invoice branch, using the same low/high assignment as the two
                            // branches above.
                            var xmlProject = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "KPEDJELL");
                            if (xmlProject != null)
                            {
                                xmlProject.Value = item.ScoreLow;
                            }
                            var xmlProject2 = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "KPEDJEGGDX");
                            if (xmlProject2 != null)
                            {
                                xmlProject2.Value = item.ScoreHeight;
                            }
                            xmlProject = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "KPEDZDJELL");
                            if (xmlProject != null)
                            {
                                xmlProject.Value = item.ScoreLow;
                            }
                            xmlProject2 = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "KPEDZDJEGGDX");
                            if (xmlProject2 != null)
                            {
                                xmlProject2.Value = item.ScoreHeight;
                            }
                        }
                    }

                    //遍历XML所有节点给其赋值
                    try
                    {
                        // Each project field is written into the node named by its binding. Fields
                        // are skipped when they have no ValidateInfo with the same Id, when
                        // IsEvaluate is "1", or when the binding has an empty XmlNodePath.
                        // IsEvaluate "1" fields are written into the separate table document by
                        // GenerateZzTableByProjectNew instead.
                        foreach (var item in currentProjectInfo.ProjectInfoList)
                        {


                            // Matches by Id and takes the first binding found. A field with no
                            // binding is silently ignored.
                            var bindInfo = validInfoList.FirstOrDefault(c => c.Id == item.Id);
                            if (bindInfo != null && bindInfo.IsEvaluate != "1")
                            {
                                string xmlNodePath = bindInfo.XmlNodePath;
                                if (!string.IsNullOrEmpty(xmlNodePath))
                                {
                                    // The node is resolved through XmlHelper.MakeXPath rather than
                                    // SelectSingleNode, which GenerateFileBid uses. A null result
                                    // skips the field.
                                    XmlNode parentXmlNode = XmlHelper.MakeXPath(xmlDoc, null, xmlNodePath);
                                    // The empty branch below leaves a field untouched when it is
                                    // hidden and linked (LinkID set), unless it is a checkbox
                                    // whose XmlSaveType is not "3". Such checkboxes are still
                                    // written while hidden. Example: hidden, LinkID set, Type
                                    // "text" gives a skip; hidden, LinkID set, Type "checkbox",
                                    // XmlSaveType "1" gives a write.
                                    if (parentXmlNode != null)
                                    {
                                        //隐藏判断
                                        if (!string.IsNullOrEmpty(bindInfo.LinkID) && item.IsHide && (bindInfo.Type != "checkbox" || bindInfo.XmlSaveType == "3"))
                                        {

                                        }
                                        else if (!string.IsNullOrEmpty(item.Value))
                                        {
                                            // Type exactly "Date" uses the date format. Any other
                                            // type containing "Date", such as "DateTime", uses the
                                            // send-time format. Convert.ToDateTime throws
                                            // FormatException on text it cannot parse, and that
                                            // ends the whole generation with a false result.
                                            if (bindInfo.Type.Contains("Date"))
                                            {
                                                if (bindInfo.Type == "Date")
                                                {
                                                    XmlHelper.WriteNodeValue(parentXmlNode, Convert.ToDateTime(item.Value).ToString(XmlConstCommon.XmlDateFormatter));

                                                }
                                                else
                                                {
                                                    XmlHelper.WriteNodeValue(parentXmlNode, Convert.ToDateTime(item.Value).ToString(XmlConstCommon.XmlSendTimeFormatter));

                                                }
                                            }
                                            else
                                            {
                                                // Non-date values are written exactly as entered.
                                                XmlHelper.WriteNodeValue(parentXmlNode, item.Value);
                                            }



                                        }
                                        else
                                        {
                                            // An empty or null value is still passed to
                                            // WriteNodeValue rather than skipped, so the node does
                                            // not keep its template content.
                                            XmlHelper.WriteNodeValue(parentXmlNode, item.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Rethrown unchanged, so the outer handler logs the full exception and
                        // returns false.
                        throw;


                    }
                    #region 制定XML

                    // One temp file per ProjectID under the application base directory,
                    // overwritten on every run. Example: ProjectID "P1" gives BaseDirectory +
                    // "Data/Temp/P1公共数据表和附件表.xml".
                    var projectId = AppDomain.CurrentDomain.BaseDirectory + "Data/Temp/" + currentProjectInfo.ProjectID + "公共数据表和附件表.xml";

                    // Returns the filled document's InnerXml. The same temp file is also saved to
                    // disk by that method.
                    var zzXmlStr = GenerateZzTableByProjectNew(currentProjectInfo, projectId, validInfoList, xElementConfig, templateXmlPath);
                    // The relative paths match only when the root element is named "new" or "old".
                    // Both are tried, so either template root gets the same embedded XML, and a
                    // missing zz node is simply skipped.
                    var zzContent = xmlDoc.SelectSingleNode("new/zz");
                    if (zzContent != null)
                    {
                        XmlHelper.WriteNodeValue(zzContent, zzXmlStr);
                    }
                    var zzContent2 = xmlDoc.SelectSingleNode("old/zz");
                    if (zzContent2 != null)
                    {
                        XmlHelper.WriteNodeValue(zzContent2, zzXmlStr);
                    }
                    #endregion
                    #region 赋值章节字段

                    // State shared across all tables in the loop. sortidx, tribleSortIdx and
                    // pidColumnCode drive the extra PX cell of IsOr tables. idList records target
                    // paths already cleared. jgIndex numbers rows. pidTemp holds the previous
                    // table's Code.
                    var sortidx = 0;
                    var tribleSortIdx = "";
                    var pidColumnCode = "";
                    List<string> idList = new List<string>();
                    var jgIndex = 1;
                    string pidTemp = "";

                    // Only tables with a zblist/zb config entry whose id equals the table Id and
                    // whose xpath is non-empty are written. Rows are appended under that xpath.
                    // This mirrors WriteDataForEvaAndTechInfo, but here hidden columns are skipped
                    // and IsOr "1" tables get a trailing PX cell.
                    foreach (var items in currentProjectInfo.ProjectTableList)
                    {
                        // Config entries are matched on their id attribute. Entries without one
                        // are ignored.
                        var zjnode = xElementConfig.Elements("zblist").Elements("zb").FirstOrDefault(c => c.Attribute("id") != null && c.Attribute("id").Value == items.Id);
                        if (zjnode != null)
                        {
                            if (zjnode.Attribute("xpath") != null && !string.IsNullOrEmpty(zjnode.Attribute("xpath").Value))
                            {
                                var bdNode = zjnode.Attribute("xpath").Value;
                                var bdNodeXml = xmlDoc.SelectSingleNode(bdNode);
                                if (bdNodeXml == null)
                                {
                                    bdNodeXml = xmlDoc.CreateElement(items.Name);
                                }
                                // A target path is cleared only the first time it is seen.
                                // Template rows are removed once, and several tables bound to the
                                // same xpath add their rows one after another instead of replacing
                                // each other.
                                if (!idList.Contains(bdNode))
                                {
                                    bdNodeXml.InnerXml = "";
                                    idList.Add(bdNode);
                                }
                                // Row numbering restarts at 1 unless the table is IsOr and has the
                                // same Code as the previous table. Example: IsOr tables A and B
                                // both with Code X, holding 2 and 1 rows, get rows 1, 2, 3. If B
                                // had Code Y, its row would be 1.
                                if (!items.IsOr || pidTemp != items.Code)
                                {
                                    jgIndex = 1;
                                }
                                // Recorded after the check so the next table compares against this
                                // one's Code.
                                pidTemp = items.Code;
                                if (items.TabRows != null)
                                {
                                    foreach (var tre in items.TabRows)
                                    {
                                        // validTableList must contain an entry with this table's
                                        // Id. Its XmlRowName names each row element, and its Code
                                        // and AttributeNameInXml shape the cells.
                                        var tableinfo = validTableList.FirstOrDefault(t => t.Id == items.Id);
                                        var rowNode = xmlDoc.CreateElement(tableinfo.XmlRowName);

                                        // The row sort index and the row code are both derived
                                        // from jgIndex, so they stay in step.
                                        XmlHelper.WriteAttribute(xmlDoc, jgIndex.ToString(), rowNode, XmlConstCommon.XmlRowSortIndex);
                                        var jgcode = CheckAndGenerateUtil.GetJGCode(jgIndex);
                                        XmlHelper.WriteAttribute(xmlDoc, jgcode, rowNode, XmlConstCommon.XmlRowIdentfierCode);

                                        if (tre.TabRows != null)
                                        {
                                            var index = 1;
                                            // Each entry pairs a ValidateInfo Id (Key) with the
                                            // stored cell (Value, which has Name and Value). Cells
                                            // are written in the order TabRows enumerates them.
                                            foreach (var ctre in tre.TabRows)
                                            {
                                                var colList = validInfoList.FirstOrDefault(c => c.Id == ctre.Key);

                                                // Unbound or hidden columns produce no element and
                                                // do not advance index. Cell indices therefore stay
                                                // contiguous.
                                                if (colList != null && !colList.IsHide)
                                                {
                                                    var xmlNode = colList.XmlNodePath;

                                                    if (!string.IsNullOrEmpty(xmlNode))
                                                    {
                                                        // XmlNodePath is used as an element name here, not
                                                        // as a path.
                                                        var colNode = xmlDoc.CreateElement(xmlNode);
                                                        if (colList.TypeInword == "checkbox")
                                                        {
                                                            // Checked only when TypeInword is "checkbox". Only a
                                                            // case-insensitive "true" counts as checked. Null,
                                                            // empty or any other text writes the false constant.
                                                            var isZb = ctre.Value != null && !string.IsNullOrEmpty(ctre.Value.Value) && ctre.Value.Value.ToLower() == "true";

                                                            XmlHelper.WriteNodeValue(colNode, isZb ? XmlConstCommon.XmlBoolTrue : XmlConstCommon.XmlBoolFalse);
                                                        }
                                                        else if (items.IsOr && colList.Identity == "1")
                                                        {
                                                            // In IsOr tables, the identity column takes the
                                                            // running row number instead of the stored value.
                                                            XmlHelper.WriteNodeValue(colNode, jgIndex.ToString());
                                                        }
                                                        else
                                                        {
                                                            // Date types are parsed with TryParse here. Text
                                                            // that fails to parse falls through to the verbatim
                                                            // branch instead of throwing, unlike the scalar
                                                            // field loop.
                                                            if (ctre.Value != null && !string.IsNullOrEmpty(ctre.Value.Value))
                                                            {
                                                                DateTime outDatetate;
                                                                if (colList.Type == "Date" && DateTime.TryParse(ctre.Value.Value, out outDatetate))
                                                                {
                                                                    XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(XmlConstCommon.XmlDateFormatter));
                                                                }
                                                                else if (colList.Type == "DateTime" && DateTime.TryParse(ctre.Value.Value, out outDatetate))
                                                                {
                                                                    // A column-specific OutputFormat takes precedence.
                                                                    // Otherwise the XmlADateFormatter format is used.
                                                                    if (!string.IsNullOrEmpty(colList.OutputFormat))
                                                                    {
                                                                        XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(colList.OutputFormat));
                                                                    }
                                                                    else
                                                                    {
                                                                        XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(XmlConstCommon.XmlADateFormatter));
                                                                    }
                                                                }
                                                                else if (colList.Type == "DateTimeAM" && DateTime.TryParse(ctre.Value.Value, out outDatetate))
                                                                {
                                                                    XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(XmlConstCommon.XmlSendTimeFormatter));
                                                                }
                                                                else
                                                                {
                                                                    XmlHelper.WriteNodeValue(colNode, ctre.Value.Value);

                                                                }
                                                            }
                                                            else if (colList.Type=="PIC"|| (colList.InputValid ?? "").Contains("(Imgage)"))
                                                            {
                                                                // An empty picture column gets the literal text "空值"
                                                                // only when its OutputFormat is "BASE64". Other
                                                                // empty cells are left without content.
                                                                if (colList.OutputFormat == "BASE64")
                                                                {
                                                                    XmlHelper.WriteNodeValue(colNode, "空值");
                                                                }
                                                            }
                                                        }
                                                        // Sort index and column code share the same 1-based
                                                        // index. Example: the third written cell gets index
                                                        // 3 and GetColumnCode(tableinfo.Code, 3).
                                                        XmlHelper.WriteAttribute(xmlDoc, index.ToString(), colNode, XmlConstCommon.XmlCellSortIndex);
                                                        var colcode = CheckAndGenerateUtil.GetColumnCode(tableinfo.Code, index);
                                                        XmlHelper.WriteAttribute(xmlDoc, colcode, colNode, XmlConstCommon.XmlCellIdentfierCode);
                                                        // The cell's field Name goes into an attribute whose
                                                        // name comes from the table config.
                                                        XmlHelper.WriteAttribute(xmlDoc, ctre.Value.Name, colNode, tableinfo.AttributeNameInXml);
                                                        rowNode.AppendChild(colNode);
                                                        index++;
                                                    }
                                                }
                                            }
                                            // IsOr "1" tables get one extra PX cell after the
                                            // regular cells. sortidx resets to 0 when the parent
                                            // PId changes and increases when the table Id changes.
                                            // Rows of one table therefore share a number. Example:
                                            // T1 and T2 under parent P get 1 and 2; a table under
                                            // a different parent starts again at 1.
                                            if (tableinfo.IsOr == "1")
                                            {
                                                if (tribleSortIdx != tableinfo.PId)
                                                {
                                                    sortidx = 0;
                                                }
                                                tribleSortIdx = tableinfo.PId;
                                                if (pidColumnCode != tableinfo.Id)
                                                {
                                                    sortidx++;
                                                }
                                                pidColumnCode = tableinfo.Id;
                                                var colNode = xmlDoc.CreateElement("PX");
                                                XmlHelper.WriteNodeValue(colNode, sortidx.ToString());
                                                // index already points one past the last written
                                                // cell, so PX becomes the next column.
                                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), colNode, XmlConstCommon.XmlCellSortIndex);
                                                var colcode = CheckAndGenerateUtil.GetColumnCode(tableinfo.Code, index);
                                                XmlHelper.WriteAttribute(xmlDoc, colcode, colNode, XmlConstCommon.XmlCellIdentfierCode);
                                                XmlHelper.WriteAttribute(xmlDoc, "PX", colNode, tableinfo.AttributeNameInXml);
                                                rowNode.AppendChild(colNode);
                                            }
                                        }
                                        // The row is appended even if no cells were written for
                                        // it.
                                        bdNodeXml.AppendChild(rowNode);
                                        jgIndex++;
                                    }
                                }
                            }

                        }
                    }
                    // Each code is passed to Env_FjJl.GetZzContent, the first with true and the
                    // second with false. The resulting strings go into the nodes named by the
                    // matching node codes through SetXmlContent.
                    var gbzzCode = "GBZZ_CODE_PART1";
                    var gbzzNodeCode = "GBZZ_NODE_PART1";
                    var gbzzCodePart2 = "GBZZ_CODE_PART2";
                    var gbzzNodeCodePart2 = "GBZZ_NODE_PART2";
                    var gbzzStrPart1 = Env_FjJl.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, gbzzCode, true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, gbzzNodeCode, gbzzStrPart1);
                    var gbzzStrPart2 = Env_FjJl.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, gbzzCodePart2, false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, gbzzNodeCodePart2, gbzzStrPart2);
                    #endregion

                    #region 附件

                    // Both candidate attachment tables under the "old" root are emptied first.
                    // When the BSW_FJ61 node exists it receives the rows; otherwise BSW_FJ6 does.
                    var zzCode = "BSW_FJ61";
                    var newNodeCur = xmlDoc.SelectSingleNode("old/bsw[@id='" + zzCode + "']");
                    if (newNodeCur != null)
                    {
                        newNodeCur.InnerXml = string.Empty;
                    }
                    var zzCodeNew = "BSW_FJ6";
                    var newNodeNew = xmlDoc.SelectSingleNode("old/bsw[@id='" + zzCodeNew + "']");
                    if (newNodeNew != null)
                    {
                        newNodeNew.InnerXml = string.Empty;
                    }
                    //企业类型
                    if (currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "企业类型").Select(x => x.Value).FirstOrDefault() == "进口代理商")
                    {
                        // Absolute paths from the BIDFILE root. The check uses only the first 企业类型
                        // field's value, and a node missing from the template is skipped.
                        var xmlReplaceRadio = xmlDoc.SelectSingleNode("/BIDFILE/OTHERINFO/CLIENTRETURN/CLIENTDECLARE/DA0085");
                        if (xmlReplaceRadio != null)
                        {// 是否是联合体牵头人 是
                            XmlHelper.WriteNodeValue(xmlReplaceRadio, "true");

                        }
                        xmlReplaceRadio = xmlDoc.SelectSingleNode("/BIDFILE/OTHERINFO/CLIENTRETURN/CLIENTDECLARE/DA0101");
                        if (xmlReplaceRadio != null)
                        {//是否被授权人 否
                            XmlHelper.WriteNodeValue(xmlReplaceRadio, "false");

                        }
                    }

                    // Report attachments are excluded. xIndex counts only the rows actually
                    // written, so numbering stays contiguous: attachments A, Report, B give rows 1
                    // and 2.
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count() > 0)
                    {
                        // The column-code prefix follows the same choice as the node that receives
                        // the rows, so cell codes match their table.
                        var oldOrNew = newNodeCur != null ? zzCode : zzCodeNew;
                        var xIndex = 1;
                        foreach (var item in currentProjectInfo.AttachmentFileInfoList)
                        {
                            if (item.FileType != AttachmentType.Report)
                            {
                                // Each row holds three PX cells with cell indices 1, 2 and 3.
                                // Their za attributes are PX (row number), wjmc (FileName) and
                                // ywjmc (FileFormat).
                                var projectSortIndex = 1;
                                var rowNode = xmlDoc.CreateElement("BSW");
                                XmlHelper.WriteAttribute(xmlDoc, xIndex.ToString(), rowNode, XmlConstCommon.XmlRowSortIndex);
                                var jgcode = CheckAndGenerateUtil.GetJGCode(xIndex);
                                XmlHelper.WriteAttribute(xmlDoc, jgcode, rowNode, XmlConstCommon.XmlRowIdentfierCode);
                                // The first cell's text is the row number itself.
                                var colRowNode = xmlDoc.CreateElement("PX"); XmlHelper.WriteNodeValue(colRowNode, xIndex.ToString());
                                XmlHelper.WriteAttribute(xmlDoc, projectSortIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                                var colNodeCode = CheckAndGenerateUtil.GetColumnCode(oldOrNew, projectSortIndex);
                                XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                                XmlHelper.WriteAttribute(xmlDoc, "PX", colRowNode, "za");
                                rowNode.AppendChild(colRowNode);
                                colRowNode = xmlDoc.CreateElement("PX"); projectSortIndex++;
                                // An empty FileName leaves the cell without content, but the cell
                                // is still added.
                                if (!string.IsNullOrEmpty(item.FileName))
                                    XmlHelper.WriteNodeValue(colRowNode, (item.FileName));
                                XmlHelper.WriteAttribute(xmlDoc, projectSortIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                                colNodeCode = CheckAndGenerateUtil.GetColumnCode(oldOrNew, projectSortIndex);
                                XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                                XmlHelper.WriteAttribute(xmlDoc, "wjmc", colRowNode, "za");
                                rowNode.AppendChild(colRowNode);
                                colRowNode = xmlDoc.CreateElement("PX"); projectSortIndex++;
                                // The same rule applies to FileFormat: empty leaves the cell
                                // empty.
                                if (!string.IsNullOrEmpty(item.FileFormat))
                                    XmlHelper.WriteNodeValue(colRowNode, (item.FileFormat));
                                XmlHelper.WriteAttribute(xmlDoc, projectSortIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                                colNodeCode = CheckAndGenerateUtil.GetColumnCode(oldOrNew, projectSortIndex);
                                XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                                XmlHelper.WriteAttribute(xmlDoc, "ywjmc", colRowNode, "za");
                                rowNode.AppendChild(colRowNode);
                                if (newNodeCur != null)
                                {
                                    newNodeCur.AppendChild(rowNode);
                                }
                                else
                                {
                                    newNodeNew.AppendChild(rowNode);
                                }
                                xIndex++;
                            }
                        }
                    }
                    #endregion


                    // Overwrites the file that was loaded at the start.
                    xmlDoc.Save(destPath);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The log gets the full exception text including the stack. The caller sees only
                // the message.
                LogHelper.WriteLog("GenerateFile.Exception:\r\n" + ex);
                errorMsg = ex.Message;
                return false;
            }

            return result;

        }

        /// <summary>
        /// Copies the shared template from templateXmlPath to destPath, overwriting any earlier
        /// copy, then fills it and returns its InnerXml. templateXmlPath is concatenated directly
        /// with the file name, so it must end with a directory separator. Example: "Templates/"
        /// gives "Templates/公共数据表和附件表.xml". The output holds IsEvaluate "1" fields, an evaluation
        /// table built from PrimaryEvaluateInfoList and a second table built from TechArticlesList.
        /// It is saved before returning.
        /// </summary>
        private string GenerateZzTableByProjectNew(BidderFileInfo currentProjectInfo, string destPath, ThreadSafeObservableCollection<ValidateInfo> validInfoList, XElement xElementConfig, string templateXmlPath)
        {
            // Creates the temp directory when needed; it does nothing if the directory already
            // exists.
            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
            File.Copy(templateXmlPath + "公共数据表和附件表.xml", destPath, true);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(destPath);
            var agent = "";
            // Handles only IsEvaluate "1" fields, the ones GenerateFile's own field loop skips.
            // Paths go through SelectSingleNode, so a node that does not exist in the template is
            // skipped.
            foreach (var item in currentProjectInfo.ProjectInfoList)
            {
                var bindInfo = validInfoList.FirstOrDefault(c => c.Id == item.Id);

                if (bindInfo != null && bindInfo.IsEvaluate == "1")
                {
                    string xmlNodePath = bindInfo.XmlNodePath;
                    if (!string.IsNullOrEmpty(xmlNodePath))
                    {
                        var ownNode = xmlDoc.SelectSingleNode(xmlNodePath);
                        if (ownNode != null)
                        {

                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // A non-empty TDGLDL or DLJGMC value is captured as agent, with
                                // the last one found winning. It is used later for rows under the
                                // 甲控 tech article.
                                if (bindInfo.WordFieldName == "TDGLDL" || bindInfo.WordFieldName == "DLJGMC")
                                {
                                    agent = item.Value;
                                }
                                XmlHelper.WriteNodeValue(ownNode, item.Value);
                            }
                            else
                            {
                                // Empty values are still passed to WriteNodeValue rather than
                                // skipped.
                                XmlHelper.WriteNodeValue(ownNode, item.Value);
                            }
                        }
                    }
                }
            }
            // The first table prefers BSW_FJ61 and falls back to BSW_FJ6. tmpEmptyTps keeps the
            // chosen code, which sets the column-code prefix and decides whether PSDataSource is
            // added in the non-hasChildren layout.
            string tmpEmptyTps = "BSW_FJ61";
            var newNodeEmptyCur = xmlDoc.SelectSingleNode(CommonXmlPath.BIDFileOldPath + tmpEmptyTps + CommonXmlPath.XmlSuffix);
            if (newNodeEmptyCur != null)
            {
                newNodeEmptyCur.InnerXml = string.Empty;
            }
            else//基准
            {
                tmpEmptyTps = "BSW_FJ6";
                newNodeEmptyCur = xmlDoc.SelectSingleNode(CommonXmlPath.BIDFileOldPath + tmpEmptyTps + CommonXmlPath.XmlSuffix);
                if (newNodeEmptyCur != null)
                {
                    newNodeEmptyCur.InnerXml = string.Empty;
                }
            }

            // curversion numbers every row written to this table, child rows included, and
            // continues across parents. It feeds the sort index, the row code and the PX cell.
            var curversion = 0;
            var curpid = 0;
            // The result of comparing CurrentUpdateVersion with XmlFileVersion2 chooses the column
            // layout. When true, every row has seven columns including PSDataSource and SQBV. When
            // false, rows have five columns, or six when the table is BSW_FJ6.
            var hasChildren = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, XmlConstCommon.XmlFileVersion2, false);
            foreach (var item in currentProjectInfo.PrimaryEvaluateInfoList)
            {
                var dic = new Dictionary<string, string>();
                var columnIndex = 0;
                // A parent with children writes one row per child. Each child supplies psbz and
                // psys; the parent supplies titleNum, content, PSDataSource and PSFF.
                if (item.Children != null && item.Children.Count > 0)
                {
                    curpid = 0;
                    foreach (var citem in item.Children)
                    {
                        curversion++;
                        curpid++;
                        var JGCode = CheckAndGenerateUtil.GetJGCode(curversion);
                        var rowNode = xmlDoc.CreateElement(XmlConstCommon.XmlRowFlagPrefix);
                        XmlHelper.WriteAttribute(xmlDoc, curversion.ToString(), rowNode, XmlConstCommon.XmlRowSortIndex);
                        XmlHelper.WriteAttribute(xmlDoc, JGCode, rowNode, XmlConstCommon.XmlRowIdentfierCode);
                        // A fresh dictionary per row. Columns are numbered in the order the
                        // dictionary enumerates its entries, and all keys are distinct, so Add
                        // never meets a duplicate.
                        dic = new Dictionary<string, string>();
                        if (hasChildren)
                        {
                            dic.Add("PX", curversion.ToString());
                            dic.Add("psbz", citem.PSBZ);
                            dic.Add("titleNum", item.TitleNum);
                            dic.Add("psys", citem.PSYS);
                            dic.Add("content", item.Content);
                            dic.Add("PSDataSource", item.PsDataSource);
                            dic.Add("SQBV", item.PSFF);
                        }
                        else
                        {
                            dic.Add("PX", curversion.ToString());
                            dic.Add("psbz", citem.PSBZ);
                            dic.Add("titleNum", item.TitleNum);
                            dic.Add("psys", citem.PSYS);
                            dic.Add("content", item.Content);
                            // Only the BSW_FJ6 table gets PSDataSource in this layout. BSW_FJ61
                            // rows stop at content.
                            if (tmpEmptyTps == "BSW_FJ6")//新版
                            {
                                dic.Add("PSDataSource", item.PsDataSource);
                            }

                        }
                        // Column indices restart at 1 for each row. Each code is built from the
                        // chosen table code and the index.
                        columnIndex = 0;
                        foreach (var cItem in dic)
                        {
                            columnIndex++;
                            var colRowNode = xmlDoc.CreateElement("PX");
                            XmlHelper.WriteAttribute(xmlDoc, columnIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                            var colNodeCode = CheckAndGenerateUtil.GetColumnCode(tmpEmptyTps, columnIndex);
                            XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                            XmlHelper.WriteAttribute(xmlDoc, cItem.Key, colRowNode, "za");
                            // A null or empty value leaves the cell without text; the cell is
                            // still appended.
                            if (!string.IsNullOrEmpty(cItem.Value))
                                XmlHelper.WriteNodeValue(colRowNode, cItem.Value);
                            rowNode.AppendChild(colRowNode);
                        }
                        newNodeEmptyCur.AppendChild(rowNode);

                    }
                }
                else
                {
                    // A leaf item uses PSBZ as a format template. With an empty FieldCode, PSBZ is
                    // used verbatim and never passed to string.Format.
                    var tmpValue = item.PSBZ;
                    if (!string.IsNullOrEmpty(item.FieldCode))
                    {
                        // For FJEWJDQXYQ, {0} is filled with one of two fixed texts, each starting
                        // on a new line. Which text is used depends on whether that project
                        // field's value is exactly "true".
                        if (item.FieldCode == "FJEWJDQXYQ")
                        {
                            if (currentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "FJEWJDQXYQ").Select(x => x.Value).FirstOrDefault() == "true")
                            {
                                tmpValue = string.Format(item.PSBZ, Environment.NewLine + "若是甲供：暂估价：0万不含税，计入投标报价。" + Environment.NewLine + "若是甲控：暂估价：500万不含税，不计入投标报价。");
                            }
                            else
                            {
                                tmpValue = string.Format(item.PSBZ, Environment.NewLine + "若是甲供：暂估价：800万不含税，不计入投标报价。" + Environment.NewLine + "若是甲控：暂估价：800万不含税，计入投标报价。");
                            }
                        }
                        else
                        {
                            // For any other FieldCode, {0} takes the value of the project field
                            // with that WordFieldName, or "/" when the field is missing or empty.
                            // Example: PSBZ "Term {0}" with value "30" gives "Term 30"; with no
                            // value it gives "Term /". string.Format throws if PSBZ uses indices
                            // above {0} or has stray braces.
                            var cellvalue = "/";
                            var tmpPInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == item.FieldCode);
                            if (tmpPInfo != null) { cellvalue = string.IsNullOrEmpty(tmpPInfo.Value) ? "/" : tmpPInfo.Value; }
                            tmpValue = string.Format(item.PSBZ, cellvalue);
                        }

                    }

                    curversion++;
                    curpid++;
                    var JGCode = CheckAndGenerateUtil.GetJGCode(curversion);
                    var rowNode = xmlDoc.CreateElement(XmlConstCommon.XmlRowFlagPrefix);
                    XmlHelper.WriteAttribute(xmlDoc, curversion.ToString(), rowNode, XmlConstCommon.XmlRowSortIndex);
                    XmlHelper.WriteAttribute(xmlDoc, JGCode, rowNode, XmlConstCommon.XmlRowIdentfierCode);
                    dic = new Dictionary<string, string>();
                    if (hasChildren)
                    {
                        // Same layout rules as for child rows, except psbz is the formatted text
                        // and psys comes from the item itself.
                        dic.Add("PX", curversion.ToString());
                        dic.Add("psbz", tmpValue);
                        dic.Add("titleNum", item.TitleNum);
                        dic.Add("psys", item.PSYS);
                        dic.Add("content", item.Content);
                        dic.Add("PSDataSource", item.PsDataSource);
                        dic.Add("SQBV", item.PSFF);
                    }
                    else
                    {
                        dic.Add("PX", curversion.ToString());
                        dic.Add("psbz", tmpValue);
                        dic.Add("titleNum", item.TitleNum);
                        dic.Add("psys", item.PSYS);
                        dic.Add("content", item.Content);
                        if (tmpEmptyTps == "BSW_FJ6")//新版
                        {
                            dic.Add("PSDataSource", item.PsDataSource);
                        }
                    }

                    columnIndex = 0;
                    foreach (var citem in dic)
                    {
                        columnIndex++;
                        var colRowNode = xmlDoc.CreateElement("PX");
                        XmlHelper.WriteAttribute(xmlDoc, columnIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                        var colNodeCode = CheckAndGenerateUtil.GetColumnCode(tmpEmptyTps, columnIndex);
                        XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                        XmlHelper.WriteAttribute(xmlDoc, citem.Key, colRowNode, "za");
                        if (!string.IsNullOrEmpty(citem.Value))
                            XmlHelper.WriteNodeValue(colRowNode, (citem.Value));
                        rowNode.AppendChild(colRowNode);
                    }
                    newNodeEmptyCur.AppendChild(rowNode);


                }



            }
            // The second table prefers BSW_FJ62 and falls back to BSW_FJ8. tmpEmptyTps is
            // reassigned, so this table's cells get codes from the newly chosen prefix.
            tmpEmptyTps = "BSW_FJ62";
            var newNodeEmptyNew = xmlDoc.SelectSingleNode(CommonXmlPath.BIDFileOldPath + tmpEmptyTps + CommonXmlPath.XmlSuffix);
            if (newNodeEmptyNew != null)
            {
                newNodeEmptyNew.InnerXml = string.Empty;
            }
            else
            {
                tmpEmptyTps = "BSW_FJ8";
                newNodeEmptyNew = xmlDoc.SelectSingleNode(CommonXmlPath.BIDFileOldPath + tmpEmptyTps + CommonXmlPath.XmlSuffix);
                if (newNodeEmptyNew != null)
                {
                    newNodeEmptyNew.InnerXml = string.Empty;
                }

            }
            // Row numbering restarts for the second table.
            curversion = 0;
            foreach (var item in currentProjectInfo.TechArticlesList)
            {
                var dic = new Dictionary<string, string>();
                var columnIndex = 0;
                // Each non-hidden child of each tech article becomes a row. Tech articles without
                // children, and hidden children, produce nothing.
                if (item.Children != null)
                {
                    foreach (var citem in item.Children)
                    {
                        if (!citem.IsHide)
                        {
                            curversion++;
                            var JGCode = CheckAndGenerateUtil.GetJGCode(curversion);
                            var rowNode = xmlDoc.CreateElement(XmlConstCommon.XmlRowFlagPrefix);
                            XmlHelper.WriteAttribute(xmlDoc, curversion.ToString(), rowNode, XmlConstCommon.XmlRowSortIndex);
                            XmlHelper.WriteAttribute(xmlDoc, JGCode, rowNode, XmlConstCommon.XmlRowIdentfierCode);
                            dic = new Dictionary<string, string>
                        {
                            { "titleNum", citem.TitleNum },

                            { "SFZB",item.Name }

                        };
                            var tmpValue = citem.Name;
                            // Under the 甲控 article, SXMC takes the agent name captured earlier, or
                            // empty if none was found, instead of the child's Name.
                            if (item.Name == "甲控")
                            {
                                tmpValue = agent;
                            }
                            dic.Add("SXMC", tmpValue);
                            dic.Add("sqbv", citem.ScoreLow);
                            dic.Add("gzbv", citem.ScoreHeight);
                            dic.Add("nodeszlj", citem.FileNodeNew);
                            // PX here holds the child's Number, not the row counter. curversion
                            // only drives the row sort index and row code. With seven entries,
                            // cells get indices 1 to 7.
                            dic.Add("PX", citem.Number);
                            columnIndex = 0;
                            foreach (var cItem in dic)
                            {
                                columnIndex++;
                                var colRowNode = xmlDoc.CreateElement("PX");
                                XmlHelper.WriteAttribute(xmlDoc, columnIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                                var colNodeCode = CheckAndGenerateUtil.GetColumnCode(tmpEmptyTps, columnIndex);
                                XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                                XmlHelper.WriteAttribute(xmlDoc, cItem.Key, colRowNode, "za");
                                if (!string.IsNullOrEmpty(cItem.Value))
                                    XmlHelper.WriteNodeValue(colRowNode, cItem.Value);
                                rowNode.AppendChild(colRowNode);
                            }
                            newNodeEmptyNew.AppendChild(rowNode);
                        }
                    }
                }
            }
            // The filled document is saved to the temp path. Its InnerXml is returned for
            // GenerateFile to embed.
            xmlDoc.Save(destPath);
            return xmlDoc.InnerXml;

        }

        /// <summary>
        /// Fills the XML file at destPath and saves it back. Unlike GenerateFile it takes no lock
        /// and builds no temp table document. It may copy the timestamp from a vote file, forces
        /// the consortium field to false when consortia are not accepted, and writes scalar fields.
        /// Table rows go through WriteDataForEvaAndTechInfo. It can add a client-table row for
        /// older templates, then rebuilds the attachment table. Returns false with errorMsg set on
        /// any exception.
        /// </summary>
        public bool GenerateFileBid(out string errorMsg
            , BidderFileInfo currentProjectInfo
            , string destPath
            , XElement xElementConfig
            , ThreadSafeObservableCollection<ValidateInfo> validInfoList
            , ThreadSafeObservableCollection<TableValidate> validTableList = null
            , BunchInfo bunchInfo = null
            , ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(destPath);

                XmlElement rootXmlElement = xmlDoc.DocumentElement;
                //生成开发商
                string company = "";
                // company stays empty when there is no entry assembly or no
                // AssemblyCompanyAttribute on it.
                Assembly ass = Assembly.GetEntryAssembly();
                if (ass != null)
                {
                    object[] objs = ass.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (objs != null && objs.Length > 0)
                    {
                        company = ((AssemblyCompanyAttribute)objs[0]).Company;
                    }
                }
                //添加开发商
                rootXmlElement.SetAttribute("company", company);
                //添加cpu
                rootXmlElement.SetAttribute(XmlConstCommon.XmlCPUInfo, XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                //添加网卡
                rootXmlElement.SetAttribute(XmlConstCommon.XmlNetworkCardInfo, XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                //添加硬盘
                rootXmlElement.SetAttribute(XmlConstCommon.XmlDiskInfo, XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                // The current time is written first and may be replaced just below.
                rootXmlElement.SetAttribute(XmlConstCommon.XmlVersionValue, DateTime.Now.ToString(XmlConstCommon.XmlSendTimeFormatter));
                // When CurrentUpdateVersion converts to 2.4 or more and a file named "已投票" +
                // ProjectCode + ".xml" exists in BaseDir, the version attribute takes the value
                // stored on that file's Info/CommonInfo element. Example: "2.3" skips the check;
                // "2.4" performs it.
                if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 2.4m)
                {
                    var voteFile = Path.Combine(currentProjectInfo.BaseDir, "已投票" + currentProjectInfo.ProjectCode + ".xml");
                    if (File.Exists(voteFile))
                    {
                        var voteVersion = XmlHelper.GetXmlAttributeValue(XDocument.Load(voteFile).XPathSelectElement("Info/CommonInfo"), XmlConstCommon.XmlVersionValue);
                        rootXmlElement.SetAttribute(XmlConstCommon.XmlVersionValue, voteVersion);
                    }
                }
                //不接受联合体
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    // When consortia are not accepted, the field bound to the ValidateInfo named
                    // CONSORTIUM_FIELD is set to the false constant. If no such field exists yet,
                    // a new entry is added to the caller's list. This runs before the write loop
                    // so the value is written.
                    var info = new ProjectNumberInfo();
                    info.Name = "CONSORTIUM_FIELD";
                    var valid = validInfoList.FirstOrDefault(v => v.Name == info.Name);
                    if (valid != null)
                    {
                        var existInfo = currentProjectInfo.ProjectInfoList.Where(a => a.Id == valid.Id).FirstOrDefault();
                        if (existInfo == null)
                        {
                            info.Id = valid.Id;
                            info.Value = XmlConstCommon.XmlBoolFalse;
                            currentProjectInfo.ProjectInfoList.Add(info);
                        }
                        else
                        {
                            existInfo.Value = XmlConstCommon.XmlBoolFalse;
                        }
                    }
                }

                //遍历XML所有节点给其赋值
                foreach (var item in currentProjectInfo.ProjectInfoList)
                {
                    // Same binding rules as in GenerateFile. Here the node must already exist,
                    // because only SelectSingleNode is used.
                    var bindInfo = validInfoList.FirstOrDefault(c => c.Id == item.Id);
                    if (bindInfo != null && bindInfo.IsEvaluate != "1")
                    {
                        string xmlNodePath = bindInfo.XmlNodePath;
                        if (!string.IsNullOrEmpty(xmlNodePath))
                        {
                            var parentXmlNode = xmlDoc.SelectSingleNode(xmlNodePath);
                            if (parentXmlNode != null)
                            {
                                //隐藏判断
                                if (!string.IsNullOrEmpty(bindInfo.LinkID) && item.IsHide && (bindInfo.Type != "checkbox" || bindInfo.XmlSaveType == "3"))
                                {

                                }
                                else if (string.IsNullOrEmpty(item.Value))
                                {
                                    // For an empty value, the node's InnerXml is set to what
                                    // WriteNodeValue returns.
                                    parentXmlNode.InnerXml = XmlHelper.WriteNodeValue(parentXmlNode, item.Value);
                                }
                                else
                                {
                                    string nodeValue = "";
                                    // Same formatting as GenerateFile: exactly "Date" gets the
                                    // date format and other Date types get the send-time format.
                                    // Unparsable text throws and makes the method return false.
                                    if (bindInfo.Type.Contains("Date"))
                                    {
                                        if (bindInfo.Type == "Date")
                                        {
                                            nodeValue = Convert.ToDateTime(item.Value).ToString(XmlConstCommon.XmlDateFormatter);
                                        }
                                        else
                                        {
                                            nodeValue = Convert.ToDateTime(item.Value).ToString(XmlConstCommon.XmlSendTimeFormatter);
                                        }
                                    }
                                    else
                                    {
                                        nodeValue = item.Value;
                                    }
                                    XmlHelper.WriteNodeValue(parentXmlNode, nodeValue);
                                }
                            }
                        }
                    }
                }

                if (currentProjectInfo.ProjectTableList != null)
                {
                    // A snapshot list of the tables is passed, with isZblist false and no node
                    // list. A null ProjectTableList skips all table rows.
                    WriteDataForEvaAndTechInfo(currentProjectInfo.ProjectTableList.ToList(), currentProjectInfo.ProjectInfoList, xmlDoc, xElementConfig, validInfoList, validTableList, false, null);
                }

                var templateVersion = xElementConfig.Attribute("BID_TEMPLATE_VERSION") == null ? "" : xElementConfig.Attribute("BID_TEMPLATE_VERSION").Value;
                // The client table is built only when BID_TEMPLATE_VERSION converts below 2.07.
                // Example: "2.06" builds it; "2.07" does not.
                if (Helper.ToDecimal(templateVersion) < 2.07m)
                {
                    var clientCode = "BID_CLIENT_TABLE";
                    // Prefers BID_CLIENT_TABLE and falls back to BID_CLIENT_TABLE_ALT. clientCode
                    // keeps the one found and is used as the column-code prefix.
                    var clientNode = xmlDoc.SelectSingleNode("old/bsw[@id='" + clientCode + "']");
                    if (clientNode == null)
                    {
                        clientCode = "BID_CLIENT_TABLE_ALT";
                        clientNode = xmlDoc.SelectSingleNode("old/bsw[@id='" + clientCode + "']");
                    }
                    if (clientNode != null)
                    {
                        // The node is emptied whether or not a new row is added afterwards.
                        XmlHelper.WriteNodeValue(clientNode, "");
                        var wordFieldNames = new List<string>
                        {
                            "BID_FIELD_01", "BID_FIELD_02", "BID_FIELD_03", "BID_FIELD_04", "BID_FIELD_05", "BID_FIELD_06",
                            "BID_FIELD_07", "BID_FIELD_08", "BID_FIELD_09", "BID_FIELD_10", "BID_FIELD_11", "BID_FIELD_12",
                            "BID_FIELD_13", "BID_FIELD_14", "BID_FIELD_15", "BID_FIELD_16", "BID_FIELD_17", "BID_FIELD_18",
                            "BID_FIELD_19", "BID_FIELD_20", "BID_FIELD_21", "BID_FIELD_22", "BID_FIELD_23", "BID_FIELD_24"
                        };
                        // Collects the project fields whose WordFieldName appears among the 24
                        // listed names.
                        var clientInfoList = currentProjectInfo.ProjectInfoList.Where(x => wordFieldNames.Contains(x.WordFieldName)).ToList();
                        // A row is added only if at least one collected field outside
                        // BID_FIELD_05, 16, 07 and 19 has a value. Values in those four alone do
                        // not produce a row.
                        if (clientInfoList.Any(x => x.WordFieldName != "BID_FIELD_05" && x.WordFieldName != "BID_FIELD_16" && x.WordFieldName != "BID_FIELD_07" && x.WordFieldName != "BID_FIELD_19" && !string.IsNullOrEmpty(x.Value)))
                        {
                            var cellNames = new List<string>
                            {
                                "BID_CELL_01", "BID_CELL_02", "BID_CELL_03", "BID_CELL_04", "BID_CELL_05", "BID_CELL_06",
                                "BID_CELL_07", "BID_CELL_08", "BID_CELL_09", "BID_CELL_10", "BID_CELL_11", "BID_CELL_12"
                            };
                            // The single client row uses fixed sort and code attribute values
                            // instead of a counter.
                            var rowNode = xmlDoc.CreateElement("BSW");
                            XmlHelper.WriteAttribute(xmlDoc, "BID_ROW_SORT", rowNode, XmlConstCommon.XmlRowSortIndex);
                            XmlHelper.WriteAttribute(xmlDoc, "BID_ROW_CODE", rowNode, XmlConstCommon.XmlRowIdentfierCode);
                            var cellIndex = 1;
                            foreach (var cellName in cellNames)
                            {
                                var colRowNode = xmlDoc.CreateElement("PX");
                                XmlHelper.WriteAttribute(xmlDoc, cellIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                                var columnCode = CheckAndGenerateUtil.GetColumnCode(clientCode, cellIndex);
                                XmlHelper.WriteAttribute(xmlDoc, columnCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                                XmlHelper.WriteAttribute(xmlDoc, cellName, colRowNode, "za");
                                // A cell's value is the field whose WordFieldName equals that
                                // cell's generated column code. A cell with no matching field gets
                                // null.
                                var cellValue = clientInfoList.Where(x => x.WordFieldName == columnCode).Select(x => x.Value).FirstOrDefault();
                                //日期列
                                if (cellIndex == 2 || cellIndex == cellNames.Count)
                                {
                                    // Cell 2 and the last cell (12 of 12) are date columns. They
                                    // are written in the date format only when the value parses,
                                    // and are otherwise left empty.
                                    DateTime cellDate;
                                    if (!string.IsNullOrEmpty(cellValue) && DateTime.TryParse(cellValue, out cellDate))
                                    {
                                        XmlHelper.WriteNodeValue(colRowNode, cellDate.ToString(XmlConstCommon.XmlDateFormatter));
                                    }
                                }
                                else
                                {
                                    // Every other cell is written as found.
                                    XmlHelper.WriteNodeValue(colRowNode, cellValue);
                                }
                                rowNode.AppendChild(colRowNode);
                                cellIndex++;
                            }
                            clientNode.AppendChild(rowNode);
                        }
                    }
                }

                #region 附件

                // Both attachment tables are emptied first. Unlike GenerateFile, Report
                // attachments are not excluded, and row numbers come from each item's Idx instead
                // of a counter.
                var zzCode = "BID_ATTACHMENT_TABLE_OLD";
                var newNodeCur = xmlDoc.SelectSingleNode("old/bsw[@id='" + zzCode + "']");
                if (newNodeCur != null)
                {
                    newNodeCur.InnerXml = string.Empty;
                }
                var zzCodeNew = "BID_ATTACHMENT_TABLE_NEW";
                var newNodeNew = xmlDoc.SelectSingleNode("old/bsw[@id='" + zzCodeNew + "']");
                if (newNodeNew != null)
                {
                    newNodeNew.InnerXml = string.Empty;
                }

                if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count() > 0)
                {
                    var oldOrNew = newNodeCur != null ? zzCode : zzCodeNew;
                    foreach (var item in currentProjectInfo.AttachmentFileInfoList)
                    {
                        var projectSortIndex = 1;
                        var rowNode = xmlDoc.CreateElement("BSW");
                        XmlHelper.WriteAttribute(xmlDoc, item.Idx, rowNode, XmlConstCommon.XmlRowSortIndex);
                        // Idx must be integer text. Convert.ToInt32 throws on any other text,
                        // which makes the whole call return false.
                        var jgcode = CheckAndGenerateUtil.GetJGCode(Convert.ToInt32(item.Idx));
                        XmlHelper.WriteAttribute(xmlDoc, jgcode, rowNode, XmlConstCommon.XmlRowIdentfierCode);
                        var colRowNode = xmlDoc.CreateElement("PX");
                        // The first cell carries Idx itself. The wjmc and ywjmc cells follow at
                        // indices 2 and 3.
                        if (!string.IsNullOrEmpty(item.Idx))
                            XmlHelper.WriteNodeValue(colRowNode, item.Idx);
                        XmlHelper.WriteAttribute(xmlDoc, projectSortIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                        var colNodeCode = CheckAndGenerateUtil.GetColumnCode(oldOrNew, projectSortIndex);
                        XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                        XmlHelper.WriteAttribute(xmlDoc, "PX", colRowNode, "za");
                        rowNode.AppendChild(colRowNode);
                        colRowNode = xmlDoc.CreateElement("PX"); projectSortIndex++;
                        if (!string.IsNullOrEmpty(item.FileName))
                            XmlHelper.WriteNodeValue(colRowNode, item.FileName);
                        XmlHelper.WriteAttribute(xmlDoc, projectSortIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                        colNodeCode = CheckAndGenerateUtil.GetColumnCode(oldOrNew, projectSortIndex);
                        XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                        XmlHelper.WriteAttribute(xmlDoc, "wjmc", colRowNode, "za");
                        rowNode.AppendChild(colRowNode);
                        colRowNode = xmlDoc.CreateElement("PX"); projectSortIndex++;
                        if (!string.IsNullOrEmpty(item.FileFormat))
                            XmlHelper.WriteNodeValue(colRowNode, item.FileFormat);
                        XmlHelper.WriteAttribute(xmlDoc, projectSortIndex.ToString(), colRowNode, XmlConstCommon.XmlCellSortIndex);
                        colNodeCode = CheckAndGenerateUtil.GetColumnCode(oldOrNew, projectSortIndex);
                        XmlHelper.WriteAttribute(xmlDoc, colNodeCode, colRowNode, XmlConstCommon.XmlCellIdentfierCode);
                        XmlHelper.WriteAttribute(xmlDoc, "ywjmc", colRowNode, "za");
                        rowNode.AppendChild(colRowNode);
                        if (newNodeCur != null)
                        {
                            newNodeCur.AppendChild(rowNode);
                        }
                        else
                        {
                            newNodeNew.AppendChild(rowNode);
                        }
                    }
                }
                #endregion

                // Overwrites the file that was loaded at the start.
                xmlDoc.Save(destPath);
                result = true;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log and only its message goes to errorMsg.
                LogHelper.WriteLog("GenerateFileBid.Exception:\r\n" + ex);
                errorMsg = ex.Message;
                return false;
            }

            return result;
        }

        /// <summary>
        /// Writes the rows of each configured table into resultDoc under the xpath of its zblist/zb
        /// entry. Rows are numbered with one sortidx shared across tables. Tables whose Code is in
        /// one of two lists get an extra cell holding a project-wide behaviour value. Unlike the
        /// table loop in GenerateFile, hidden columns are not skipped and no PX cell is added for
        /// IsOr tables.
        /// </summary>
        private void WriteDataForEvaAndTechInfo(List<ProjectTable> items, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList, XmlDocument resultDoc, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList, bool isZblist, List<XmlNode> xmlNodeList)
        {
            // The first project fields named 挂靠行为 and 串通行为 supply the extra-cell values. A missing
            // field yields an empty string.
            var proitemgg = projectInfoList.FirstOrDefault(x => x.Name == "挂靠行为");
            var proitemcycx = projectInfoList.FirstOrDefault(x => x.Name == "串通行为");

            var prostrgg = proitemgg == null ? "" : proitemgg.Value;
            var prostrcycx = proitemcycx == null ? "" : proitemcycx.Value;
            // Tables whose Code is in withProjectInfo get the 挂靠行为 value in the extra cell;
            // withoutProjectInfo tables get the 串通行为 value. The two lists share no codes.
            var withProjectInfo = new List<string> { "FRDBMC", "FRDB", "FDDDBFZR", "SSFZSY", "ZZZS", "SCZSYXQS", "TBJCYGXMC", "TBRMC" };
            var withoutProjectInfo = new List<string> { "FDDDBFZRJ", "SSFZSYJ", "ZZZSJ", "SCZSYXQSJ", "WITHOUT_CODE_5", "WITHOUT_CODE_6" };
            // Row counter shared across tables, starting at 1.
            int sortidx = 1;//行索引
            var idList = new List<string>();
            string pidTemp = "";

            foreach (var item in items)
            {
                var zjnode = xElementConfig.Elements("zblist").Elements("zb").FirstOrDefault(c => c.Attribute("id") != null && c.Attribute("id").Value == item.Id);
                if (zjnode != null)
                {

                    if (zjnode.Attribute("xpath") != null && !string.IsNullOrEmpty(zjnode.Attribute("xpath").Value))
                    {
                        var bdNode = zjnode.Attribute("xpath").Value;
                        var bdNodeXml = resultDoc.SelectSingleNode(bdNode);
                        if (bdNodeXml == null)
                        {
                            bdNodeXml = resultDoc.CreateElement(item.Name);
                        }
                        // Each target path is cleared only once, so tables sharing an xpath add
                        // their rows one after another.
                        if (!idList.Contains(bdNode))
                        {
                            bdNodeXml.InnerXml = "";
                            idList.Add(bdNode);
                        }
                        // The 串通投标行为 table never resets the counter, so its rows continue from the
                        // previous table. Example: after a table wrote 3 rows, sortidx is 4 and
                        // this table's rows are 4, 5 and so on. Other tables reset to 1 unless
                        // they are IsOr with the same Code as the previous table.
                        if (item.Name != "串通投标行为")
                        {
                            if (!item.IsOr || pidTemp != item.Code)
                            {
                                sortidx = 1;
                            }
                        }
                        
                        // Updated for every table, the 串通投标行为 one included.
                        pidTemp = item.Code;



                        #region 具体数据处理

                        if (item.TabRows != null)
                        {
                            foreach (var re in item.TabRows)
                        {
                            // validTableList must contain an entry with this table's Id. It gives
                            // the row element name, the column-code prefix and the attribute name
                            // for field names.
                            var tableinfo = validTableList.FirstOrDefault(t => t.Id == item.Id);
                            var rowNode = resultDoc.CreateElement(tableinfo.XmlRowName);

                            XmlHelper.WriteAttribute(resultDoc, sortidx.ToString(), rowNode, XmlConstCommon.XmlRowSortIndex);
                            var jgcode = CheckAndGenerateUtil.GetJGCode(sortidx);
                            XmlHelper.WriteAttribute(resultDoc, jgcode, rowNode, XmlConstCommon.XmlRowIdentfierCode);
                            
                            if (re.TabRows != null)
                            {
                                int index = 1;
                                foreach (var cre in re.TabRows)
                                {

                                        // Only the binding's presence and a non-empty XmlNodePath
                                        // are checked. Hidden bindings are still written here.
                                        var colList = validInfoList.FirstOrDefault(c => c.Id == cre.Key);

                                        if (colList != null)
                                        {
                                            var xmlNode = colList.XmlNodePath;

                                            if (!string.IsNullOrEmpty(xmlNode))
                                            {

                                                var colNode = resultDoc.CreateElement(xmlNode);
                                                // In the 串通投标行为 table, the cell whose field Name is
                                                // "PX" takes the current row number. This rule is
                                                // checked before the checkbox and identity rules.
                                                if (item.Name == "串通投标行为" && cre.Value.Name == "PX")
                                                {
                                                    XmlHelper.WriteNodeValue(colNode, sortidx.ToString());
                                                }
                                                else if (colList.TypeInword == "checkbox")
                                                {
                                                    // Only a case-insensitive "true" writes the true
                                                    // constant. Anything else writes false.
                                                    var isZb = cre.Value != null && !string.IsNullOrEmpty(cre.Value.Value) && cre.Value.Value.ToLower() == "true";
                                                    
                                                    XmlHelper.WriteNodeValue(colNode, isZb ? XmlConstCommon.XmlBoolTrue : XmlConstCommon.XmlBoolFalse);
                                                }
                                                else if (item.IsOr && colList.Identity == "1")
                                                {
                                                    // In IsOr tables, the identity column takes the row
                                                    // number instead of the stored value.
                                                    XmlHelper.WriteNodeValue(colNode, sortidx.ToString());
                                                }
                                                else
                                                {
                                                    // Same date handling as GenerateFile's table loop.
                                                    // Unparsable text is written verbatim instead of
                                                    // throwing.
                                                    if (cre.Value != null && !string.IsNullOrEmpty(cre.Value.Value))
                                                    {
                                                        DateTime outDatetate;
                                                        if (colList.Type == "Date" && DateTime.TryParse(cre.Value.Value, out outDatetate))
                                                        {
                                                            XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(XmlConstCommon.XmlDateFormatter));

                                                        }
                                                        else if (colList.Type == "DateTime" && DateTime.TryParse(cre.Value.Value, out outDatetate))
                                                        {
                                                            if (!string.IsNullOrEmpty(colList.OutputFormat))
                                                            {
                                                                XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(colList.OutputFormat));
                                                            }
                                                            else
                                                            {
                                                                XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(XmlConstCommon.XmlADateFormatter));
                                                            }

                                                        }
                                                        else if (colList.Type == "DateTimeAM" && DateTime.TryParse(cre.Value.Value, out outDatetate))
                                                        {
                                                            XmlHelper.WriteNodeValue(colNode, outDatetate.ToString(XmlConstCommon.XmlSendTimeFormatter));

                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(colNode, cre.Value.Value);

                                                        }

                                                    }
                                                    else if (colList.Type=="PIC"||(colList.InputValid??"").Contains("(Imgage)"))
                                                    {
                                                        // An empty picture cell gets "空值" only when
                                                        // OutputFormat is "BASE64".
                                                        if (colList.OutputFormat== "BASE64")
                                                        {
                                                            XmlHelper.WriteNodeValue(colNode, "空值");
                                                        }
                                                    }
                                                    
                                                }

                                                // The cell index and the column code share the same
                                                // 1-based index, which advances only for cells
                                                // actually written.
                                                XmlHelper.WriteAttribute(resultDoc, index.ToString(), colNode, XmlConstCommon.XmlCellSortIndex);
                                                var colcode = CheckAndGenerateUtil.GetColumnCode(tableinfo.Code, index);
                                                XmlHelper.WriteAttribute(resultDoc, colcode, colNode, XmlConstCommon.XmlCellIdentfierCode);
                                                XmlHelper.WriteAttribute(resultDoc, cre.Value.Name, colNode, tableinfo.AttributeNameInXml);
                                                rowNode.AppendChild(colNode);
                                                index++;
                                            }
                                        }
                                    

                                }
                                // The extra cell comes after the regular cells at the next index.
                                // It is added even when the chosen value is empty, leaving it
                                // without text.
                                if (withProjectInfo.Contains(tableinfo.Code) || withoutProjectInfo.Contains(tableinfo.Code))
                                {
                                    var extraNode = resultDoc.CreateElement("PX");
                                    // withoutProjectInfo is checked first, so its tables always
                                    // take the 串通行为 value.
                                    if (withoutProjectInfo.Contains(tableinfo.Code))
                                    {
                                        if (!string.IsNullOrEmpty(prostrcycx))
                                        {
                                            XmlHelper.WriteNodeValue(extraNode, prostrcycx);
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(prostrgg))
                                    {
                                        XmlHelper.WriteNodeValue(extraNode, prostrgg);
                                    }
                                    XmlHelper.WriteAttribute(resultDoc, index.ToString(), extraNode, XmlConstCommon.XmlCellSortIndex);
                                    var extraCode = CheckAndGenerateUtil.GetColumnCode(tableinfo.Code, index);
                                    XmlHelper.WriteAttribute(resultDoc, extraCode, extraNode, XmlConstCommon.XmlCellIdentfierCode);
                                    // The extra cell's field-name attribute is the fixed text
                                    // EXTRA_CELL_NAME, stored under the table's
                                    // AttributeNameInXml.
                                    XmlHelper.WriteAttribute(resultDoc, "EXTRA_CELL_NAME", extraNode, tableinfo.AttributeNameInXml);
                                    rowNode.AppendChild(extraNode);
                                }
                            }
                            // Every row is appended, even one with no cells, and the shared
                            // counter advances once per row.
                            bdNodeXml.AppendChild(rowNode);
                            sortidx++;
                        }
                    }
                        #endregion
                    }
                }
                
            }
        }
    }
}
