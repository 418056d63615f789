/*
 * Fills an existing bid-data XML file in place. GenerateFile loads the document at destPath and
 * stamps its root with user, company, hardware and timestamp attributes. CheckAndGenerateUtil then
 * writes project fields and tables, after which bid sections, Institutional texts, the review
 * index, the evaluation tables and the attachment list are rebuilt from the BidderFileInfo lists.
 * Table rows are b elements with id and c attributes; each holds r cells whose t, n and type
 * attributes place the value, and whose text is the value. Everything runs under a lock on
 * _databaseSave, saves back to the same path, then calls BiaoDuanKongJianSet; any exception is
 * logged and reported through errorMsg with a false result.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia;
using FileVerification.IDataService;
using FileVerification.Model;
#pragma warning disable 1591

namespace FileVerification.DataService.Areas.TalnoVia
{
    public partial class DataGenerateService_TalnoVia : IDataGenerateService
    {
        /// <summary>
        /// Returns true only after the document has been saved and BiaoDuanKongJianSet has
        /// returned. It returns false with an empty errorMsg when the root element is missing, and
        /// false with the exception message when any step throws. NoInlining keeps this method as
        /// its own call, so the JIT never inlines it into callers. validTableList defaults to null,
        /// but the tech review branch reads it; a caller that reaches that branch without it ends
        /// in the exception path and a false result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false until the last statement inside the lock, so the early return at the
            // root check and every path that stops short report failure.
            bool generateResult = false;
            // Must be assigned before any return because it is an out parameter; an empty value
            // tells the caller that no exception was caught, even when the result is false.
            errorMsg = string.Empty;
            try
            {
                // Holding _databaseSave across load, edit, save and BiaoDuanKongJianSet stops two
                // callers that share this lock object from interleaving their reads and writes of
                // the file. The lock statement releases it on the early return and when an
                // exception propagates to the catch below.
                lock (_databaseSave)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // destPath is both the input and the output. The file must already exist as
                    // well-formed XML; a missing or malformed file makes Load throw, which ends in
                    // the catch with a false result.
                    xmlDoc.Load(destPath);
                    XmlElement documentElement = xmlDoc.DocumentElement;
                    // Guard for a document with no root element: nothing is written or saved, and
                    // the caller gets false while errorMsg stays empty.
                    if (documentElement == null) return generateResult;
                    // A missing userName attribute yields an empty string instead of a null
                    // dereference. A null xElementConfig itself would still throw here.
                    string userName = xElementConfig.Attribute("userName") == null ? "" : xElementConfig.Attribute("userName").Value;
                    // Only a non-empty user name overwrites the root's name attribute; otherwise
                    // whatever name the loaded file already carries is kept.
                    if (!string.IsNullOrEmpty(userName))
                    {
                        documentElement.SetAttribute("name", userName);
                    }

                    // The company name is stored as returned. The hardware strings below, unlike
                    // it, pass through FormartXmlSpecString first.
                    string companyName = EnvironmentTool.GetCompanyName();
                    documentElement.SetAttribute("com", companyName);
                    // SetAttribute replaces an existing attribute of the same name, so
                    // regenerating the same file refreshes cpu, mac and hd rather than duplicating
                    // them.
                    documentElement.SetAttribute("cpu", XmlHelper.FormartXmlSpecString(Common.HardwareHelper.GetCpu()));
                    documentElement.SetAttribute("mac", XmlHelper.FormartXmlSpecString(Common.HardwareHelper.GetNetworkCard()));
                    documentElement.SetAttribute("hd", XmlHelper.FormartXmlSpecString(Common.HardwareHelper.GetDisk()));
                    // datacode is a 14-digit stamp from the local clock: four-digit year, then
                    // month, day, 24-hour hour, minute and second, each two digits. At 3:07:09 pm,
                    // for example, the last six digits are 150709.
                    documentElement.SetAttribute("datacode", System.DateTime.Now.ToString("yyyyMMddHHmmss"));

                    // Project information fields are written from ProjectInfoList together with
                    // the validation results in validInfoList. This happens before any of the
                    // node-specific edits that follow in this method.
                    CheckAndGenerateUtil.GenerateProjectInfoList(xmlDoc, currentProjectInfo.ProjectInfoList, validInfoList);

                    // Table content is driven by the same configuration element and validation
                    // lists, plus the whole project object.
                    CheckAndGenerateUtil.GenerateProjectTables(xmlDoc, xElementConfig, validInfoList, validTableList,
                        currentProjectInfo);

                    // An absent bidSectionList path gives an empty node list, and the loop below
                    // then does nothing.
                    XmlNodeList bidSectionList = xmlDoc.SelectNodes("/db/xgzljs/bidSectionList/bidSection");

                    // Each section gets one new r child appended, not replaced. Running this
                    // method again on a file that already went through it therefore adds a further
                    // r to every section.
                    foreach (XmlNode bidSectionNode in bidSectionList)
                    {
                        // WriteAttribute takes the value first and the attribute name last, as in
                        // every call in this method. So t is set to fileCode, n to
                        // bidSeactionListCode, and type to verifyAttachmentCode.
                        XmlElement xmlElement1 = xmlDoc.CreateElement("r");
                        XmlHelper.WriteAttribute(xmlDoc, "fileCode", xmlElement1, "t");
                        XmlHelper.WriteAttribute(xmlDoc, "bidSeactionListCode", xmlElement1, "n");
                        XmlHelper.WriteAttribute(xmlDoc, "verifyAttachmentCode", xmlElement1, "type");
                        // Only a direct signTemplate child is checked, and its text must equal
                        // standsign exactly, including case.
                        var signNode = bidSectionNode.SelectSingleNode("signTemplate");
                        if (signNode != null && signNode.InnerText == "standsign")
                        {
                            // Sections using the standard signing template get this fixed path as
                            // the r text.
                            XmlHelper.WriteNodeValue(xmlElement1, "E:\\TecEvaFapmFilesd1a7b45736b4b88d539cc6c6de5314b.dgbd");
                        }
                        else
                        {
                            // Other sections still receive the r element, but with empty text, so
                            // every section has the same structure.
                            XmlHelper.WriteNodeValue(xmlElement1, "");
                        }

                        bidSectionNode.AppendChild(xmlElement1);
                    }

                    // The flag is computed once from ConfigUpdateVersion against v2.2 and reused
                    // twice below: it chooses the s5 wording and gates the No8 write.
                    // UpdateVersionInfo must be non-null, or this line throws.
                    bool isConfigV22 = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion,
                        "v2.2", true);
                    // The s2 text is produced by Env_TalnoVia.GetZzContent from the project and
                    // its table list, with the flag set to true. SetXmlContent then places it at
                    // the Institutional s2 path.
                    var s2 = EnvironmentUtil.BaseEnv.Areas.TalnoVia.Env_TalnoVia.GetZzContent(currentProjectInfo,
                        currentProjectInfo.ProjectTableList, "", true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "/db/Institutional/s2", s2);

                    // FirstOrDefault yields null when no project field matches, and null never
                    // equals the yes marker. A project without that field therefore takes the else
                    // branch and gets computed s5 content.
                    if (currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault() == "是")
                    {
                        // The fixed acceptance text is written only if the s5 node exists. The
                        // shorter wording is used when isConfigV22 is true, the longer one
                        // otherwise.
                        XmlNode s5 = xmlDoc.SelectSingleNode("/db/Institutional/s5");
                        if (s5 != null)
                        {
                            if (isConfigV22)
                            {
                                XmlHelper.WriteNodeValue(s5, "接受");
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(s5, "接受投标");
                            }
                        }
                    }
                    else
                    {
                        // Otherwise s5 is computed by GetZzContent with the s5 key and the flag
                        // false, and written through SetXmlContent just as s2 is.
                        var s5 = EnvironmentUtil.BaseEnv.Areas.TalnoVia.Env_TalnoVia.GetZzContent(currentProjectInfo,
                            currentProjectInfo.ProjectTableList, "s5", false);
                        CheckAndGenerateUtil.SetXmlContent(xmlDoc, "/db/Institutional/s5", s5);
                    }

                    XmlNode initialerinfoNo8 = xmlDoc.SelectSingleNode("/db/Institutional/initialerinfo/No8");
                    // The single & evaluates both operands. Both must be true: the node must exist
                    // and the config version check must have passed.
                    if (initialerinfoNo8 != null & isConfigV22)
                    {
                        // The looked-up value is prefixed with the yes marker. If the lookup
                        // returns null, concatenation treats it as empty, so the node receives the
                        // marker alone.
                        var no8 = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                        no8 = "是" + no8;
                        XmlHelper.WriteNodeValue(initialerinfoNo8, no8);
                    }
                    XmlNode s8 = xmlDoc.SelectSingleNode("/db/Institutional/s8");
                    // This check uses CurrentUpdateVersion against v2.18 with the flag false. It
                    // is separate from the ConfigUpdateVersion check above, so the two sections
                    // can switch independently.
                    var hasnt19 = FormatHelper.SortIdxCompare(
                        currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "v2.18", false);
                    // As with No8, both conditions are evaluated, and s8 is rewritten only when
                    // the node exists and the version check is true.
                    if (s8 != null & hasnt19)
                    {
                        // The six answers are read once each by field code; any of them may be
                        // null when the project lacks that field.
                        var no17 = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                        var no18 = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                        var no19 = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                        var no20 = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                        var no21 = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                        var no22 = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                        // The s8 text is assembled line by line, joined with Environment.NewLine.
                        // Each no17 to no20 comparison picks the yes or no marker in front of a
                        // fixed clause; for example, the first marker after the lead is the yes
                        // marker only when no17 equals the yes-1 value. no21 and no22 are inserted
                        // verbatim, and a null or empty value contributes nothing.
                        var s8Content =
                            "是" +
                            (no17 == "是1" ? "是" : "否") +
                            "1、正在被责令停业，或财产被接管、冻结、破产状态；" +
                            (no17 == "" ? "是" : "否") +
                            "2、最近三年内在经营中有重大违法违规行为和未履行合同的记录；" +
                            Environment.NewLine +
                            "是" +
                            (no18 == "" ? "是" : "否") +
                            "3、有关法律、规定、规范性文件的规定不允许参加该工程投标的。" +
                            (no18 == "" ? "是" : "否") + "" +
                            Environment.NewLine +
                            "是" +
                            (no19 == "" ? "是" : "否") +
                            "3、有关法律、规定、规范性文件的规定不允许参加该工程投标的。" +
                            (no19 == "" ? "是" : "否") + "" +
                            Environment.NewLine +
                            "是" +
                            (no20 == "" ? "是" : "否") + "3.1 是否有行业主管部门或项目招标委员会相关文件中规定的不允许参加本次投标的；" +
                            Environment.NewLine +
                            "是" +
                            (no20 == "" ? "是" : "否") +
                            "3.2 是否有产权单位人员或控股单位人员投标单位作为项目管理单位违规报名参加本次招标。" +
                            (string.IsNullOrEmpty(no21) ? "" : no21) +
                            "3.3 是否同类型产权单位分公司部门（单位）相互串诵报名或存在关联关系的单位进行报名参与投标；" +
                            Environment.NewLine +
                            "3.4 是否行业主管部门、行政管理部门或以第三方身份参与招标工作的机构投标。" +
                            Environment.NewLine +
                            "3.6 有关机关举报、工商银行告示、曝光台、信用中国黑灰名单、政府名录、近三年无正式书面的优良工程、荣誉证书等；" +
                            (string.IsNullOrEmpty(no22) ? "" : no22) +
                            "4、未实现业绩信息全部为“微光”方式通过SAMPLE-RZ-DEMO-002上传至SAMPLE请求核查。";

                        // WriteNodeValue sets the assembled text as the s8 content, so any earlier
                        // content of that node is not kept.
                        XmlHelper.WriteNodeValue(s8, s8Content);
                    }

                    // The review mode is read once and reused by the zj branch and both
                    // pingshenIdx layouts below. A missing field gives null, which matches none of
                    // the mode comparisons.
                    var reviewMode = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                    // The zj node is emptied whenever it exists, even if no rows are added
                    // afterwards. Rows from an earlier run therefore never survive.
                    var zjj = xmlDoc.SelectSingleNode("/db/Institutional/zj");
                    if (zjj != null)
                    {
                        zjj.InnerXml = "";
                    }

                    // Only the first project table whose format is TechReviewArticles is used; if
                    // none exists, zj stays empty.
                    ProjectTable techReviewTable =
                        currentProjectInfo.ProjectTableList.FirstOrDefault(k => k.format == "TechReviewArticles");
                    if (techReviewTable != null && reviewMode == "")
                    {
                        // Row serial numbers start at 1 and rise by one per tech article, in list
                        // order.
                        int ii = 1;
                        // GetColumnCode below reads technologicalTable.Code. A validTableList that
                        // is null, or has no entry with the same Code, therefore throws as soon as
                        // the first article is processed, and the whole call returns false.
                        TableValidate technologicalTable = validTableList.FirstOrDefault(k => k.Code == techReviewTable.Code);
                        // A null TechArticlesList skips the rows and leaves zj cleared.
                        if (currentProjectInfo.TechArticlesList != null)
                        {
                            foreach (var techReviewArticlese in currentProjectInfo.TechArticlesList)
                            {
                                // The post-increment hands the current value to this row, so the
                                // first article gets serial 1 and ii becomes 2.
                                var serialNumber = ii++;
                                var overlayNode = xmlDoc.CreateElement("b");
                                XmlHelper.WriteAttribute(xmlDoc, serialNumber.ToString(), overlayNode, "id");
                                // The c attribute comes from GetJGCode applied to the serial
                                // number, not from zero padding as in the later tables.
                                var r9CodeLocationIdx = CheckAndGenerateUtil.GetJGCode(serialNumber);
                                XmlHelper.WriteAttribute(xmlDoc, r9CodeLocationIdx, overlayNode, "c");
                                XmlNode r = xmlDoc.CreateElement("r");
                                // The text can be set before or after the attributes; attributes
                                // are not child nodes, so the resulting r looks the same either
                                // way.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.Number);
                                // n is the column number for this row's nine cells. It runs from 1
                                // to 9 in the order Number, Title, TotalMaxScore, TitleNum, Name,
                                // PfbzName, ScoreLow, ScoreHeight, FileNodeNew.
                                int n = 1;
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                // Each cell's n attribute is the column code that GetColumnCode
                                // builds from the table code and the column number. Cell t=3, for
                                // example, uses GetColumnCode(code, 3).
                                string c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");

                                overlayNode.AppendChild(r);
                                // The increment must come before the next cell is built; otherwise
                                // two cells would share the same t and n.
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 2 holds the article title.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.Title);
                                overlayNode.AppendChild(r);
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 3 holds TotalMaxScore.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.TotalMaxScore);
                                overlayNode.AppendChild(r);
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 4 holds TitleNum.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.TitleNum);
                                overlayNode.AppendChild(r);
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 5 holds Name.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.Name);
                                overlayNode.AppendChild(r);
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 6 holds PfbzName.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.PfbzName);
                                overlayNode.AppendChild(r);
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 7 holds ScoreLow.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.ScoreLow);
                                overlayNode.AppendChild(r);
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 8 holds ScoreHeight.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.ScoreHeight);
                                overlayNode.AppendChild(r);
                                n++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, n.ToString(), r, "t");
                                c = CheckAndGenerateUtil.GetColumnCode(technologicalTable.Code, n);
                                XmlHelper.WriteAttribute(xmlDoc, c, r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Column 9 holds FileNodeNew, the last cell of the row.
                                XmlHelper.WriteNodeValue(r, techReviewArticlese.FileNodeNew);
                                overlayNode.AppendChild(r);
                                // The finished row goes under zj. This requires zj to exist,
                                // because the null check above only guards the clearing step.
                                zjj.AppendChild(overlayNode);
                            }
                        }
                    }

                    // The review index holds fixed row definitions. Both layouts below write to
                    // this one node.
                    XmlNode reviewTableList = xmlDoc.SelectSingleNode("/db/column/pingshenIdx");
                    if (reviewTableList != null)
                    {
                        // The first layout depends only on the review mode.
                        if (reviewMode == "" || reviewMode == "")
                        {
                            // The node is cleared before rebuilding, so the rows appear exactly
                            // once however many times the file is generated.
                            reviewTableList.InnerXml = "";
                            // Row ids restart at 1. This layout writes 19 rows with the 1, 1, 2
                            // argument pattern, then 9 more, for ids 1 to 28.
                            int ii = 1;
                            // The first row's text spans two lines, joined with
                            // Environment.NewLine.
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A1111",
                                "投标函及投标函附录(格式见附件1)" + Environment.NewLine + "投标人名称：", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A411", "一、序列一", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A412", "一、序列二", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "一、序列三", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "一、序列四", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "一、序列五", ""));
                            // Rows 7 to 19 differ only in the id that ii++ supplies.
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            // The qualification text puts a project field value on a new line; a
                            // null value adds nothing after the line break.
                            string qualificationText = "" + Environment.NewLine +
                                currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault() + "";
                            // The version comparison reads an attribute of
                            // currentProjectInfo.XElementConfig, not the xElementConfig parameter.
                            // When it is true, one more line is appended.
                            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(currentProjectInfo.XElementConfig, ""), "", true))
                            {
                                qualificationText = qualificationText + Environment.NewLine + "";
                            }
                            // The nine trailing rows, ids 20 to 28, pass empty second and fourth
                            // arguments, unlike the first 19.
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "", qualificationText, ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "", "", ""));
                            // Some trailing rows carry a fixed label such as the fee table label,
                            // with a project field value as their text.
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "费用计算表",
                                currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(), ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "",
                                currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault() +
                                Environment.NewLine + "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "供应商资格条件",
                                "" + Environment.NewLine + "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "",
                                currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(), ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "", "", ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "",
                                currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(), ""));
                            reviewTableList.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "",
                                currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(), ""));
                        }

                        // This selects the same path again, so pingshenIdxNode is the same node as
                        // reviewTableList.
                        XmlNode pingshenIdxNode = xmlDoc.SelectSingleNode("/db/column/pingshenIdx");
                        // The second layout runs after the first and additionally needs
                        // TechArticlesList. When its conditions hold, it wipes and replaces
                        // whatever the first layout wrote, leaving 24 rows.
                        if (reviewMode == "" && reviewTableList != null && currentProjectInfo.TechArticlesList != null)
                        {
                            // Both clears act on the same node; either one alone would empty it.
                            pingshenIdxNode.InnerXml = "";
                            reviewTableList.InnerXml = "";
                            // Ids restart at 1, so the replacement rows are numbered 1 to 24 with
                            // no gap.
                            int ii = 1;
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A1111",
                                "投标函及投标函附录(格式见附件1)" + Environment.NewLine + "投标人名称：", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A411", "一、序列一", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A412", "一、序列二", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "一、序列三", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "一、序列四", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "一、序列五", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "1", ii++, "2", "_A413", "", ""));
                            // This text is built the same way as qualificationText, including the
                            // optional extra line from the version comparison.
                            string techQualificationText = "" + Environment.NewLine +
                                currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault() + "";
                            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(currentProjectInfo.XElementConfig, ""), "", true))
                            {
                                techQualificationText = techQualificationText + Environment.NewLine + "";
                            }
                            // The five trailing rows take ids 20 to 24. Their order differs from
                            // the first layout's trailing rows.
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "", techQualificationText, ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "供应商资格条件",
                                "" + Environment.NewLine + "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "费用计算表", "", ""));
                            pingshenIdxNode.AppendChild(GetBiaoDuanNode(xmlDoc, "1", "", ii++, "", "", "", ""));
                        }
                    }

                    // The table code drives both the XPath and each cell's n attribute in the
                    // block below.
                    string tableCode = "dangContent";
                    XmlNode PingshenValue = xmlDoc.SelectSingleNode("/db/column/" + tableCode + "");
                    if (PingshenValue != null)
                    {
                        // The table is emptied whenever the node exists, so an empty
                        // PrimaryEvaluateInfoList yields an empty table rather than stale rows.
                        PingshenValue.InnerXml = string.Empty;
                        if (currentProjectInfo.PrimaryEvaluateInfoList != null &&
                            currentProjectInfo.PrimaryEvaluateInfoList.Count > 0)
                        {
                            // Row numbers run from 1 in the order of PrimaryEvaluateInfoList.
                            int ii = 1;
                            foreach (var item in currentProjectInfo.PrimaryEvaluateInfoList)
                            {
                                XmlNode reshenValue = xmlDoc.CreateElement("b");
                                XmlHelper.WriteAttribute(xmlDoc, ii.ToString(), reshenValue, "id");
                                // The c attribute is the row number padded to three digits: 7
                                // gives 007 and 12 gives 012. PadLeft never truncates, so 1000
                                // stays 1000.
                                XmlHelper.WriteAttribute(xmlDoc, ii.ToString().PadLeft(3, '0'), reshenValue, "c");
                                XmlNode pingshenItem = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "1", pingshenItem, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", pingshenItem, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", pingshenItem, "type");
                                XmlHelper.WriteNodeValue(pingshenItem, item.TitleNum);
                                reshenValue.AppendChild(pingshenItem);
                                // ii advances right after the id and c are written. The remaining
                                // cells of this row do not use it, so the next item gets the next
                                // number.
                                ii++;

                                // Cell 2 holds the PSYS category text itself.
                                pingshenItem = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "2", pingshenItem, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", pingshenItem, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", pingshenItem, "type");
                                XmlHelper.WriteNodeValue(pingshenItem, item.PSYS);
                                reshenValue.AppendChild(pingshenItem);

                                pingshenItem = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "3", pingshenItem, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", pingshenItem, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", pingshenItem, "type");
                                // Cell 3 depends on PSYS, compared exactly against fixed category
                                // labels. Three of them get a fixed explanatory text followed,
                                // after a line break, by a looked-up project value.
                                if (item.PSYS == "必须合格")
                                {
                                    // A null lookup leaves only the fixed text and the trailing
                                    // line break.
                                    string s = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(pingshenItem, "    不涉及“不应答类型”：除承包范围外的工作、技术和服务偏离，其他的偏差或错漏，如工艺流程中其他（单元）工程，同一项目（工程）施工组织设计各专业施工方法中的其他（单元）工程，相关合同条款中的非实质性响应所要求的内容，则要求不低于50%的响应条款实质性响应，某一项内容不应答的响应条款比例超过此要求时，投标人的投标文件效力待定，由评标委员会根据实际情况决定。" + Environment.NewLine + s);
                                }
                                else if (item.PSYS == "费用计算表")
                                {
                                    string s = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(pingshenItem, "招标人公布的投标价格采用电子投标文件时，开标后不能确定投标人放弃部分投标文件内容，以投标人最后一次上传的投标文件为准予以评审，剔除投标人放弃部分投标报价均不参与评审且不纳入打印范围，这一情形，不突破上述本项“（6）”所述，即给出的费用计算表内容与采购文件中要求的费用计算表格式不一致，且投标文件中又无备注空间能够解释而不符合招标文件要求形式的随机改变工程量清单格式的、清单内容存明显漏缺项的，此类情形均视为效力待定的投标文件" + Environment.NewLine + s);
                                }
                                else if (item.PSYS == "供应商资格条件")
                                {
                                    string s = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(pingshenItem,
                                        "如果供应商兼任拟建项目的监理任务，或与拟建项目监理单位有隶属关系或其他利害关系时，应书面提出存在回避的请求；与该评审专家年龄相近的或知道教育背景偏同时的专家拒不回避，可以提出回避申请，与该投标人有关系以及与专家之间有关三暗指的行为记录或是存在扣分报告的供应商允许；供应商也可以极限原本有不符合要求，对于该效力低的门卫但是对于该效力低的供应商，那么对单位中的询价“目录说明”与项目招标文件中的目录行号与表示方式不同，但不能被认定为是同一个行号时，允许。评审专家三天以上来投标文件不适当提交的，需要判定此专员是否称同一法人或者单位或者组织机构的两方具有一科专家参加的行为，存在违规挂名的，应当向供应商提出疑问，参与该评标工作的专家应当回避。除非专家提供投标文件都是以个人名义上传的他们有资质办理投标业务但是不是代表法人代表订立协议或者签署投标文件，遵循最小化原则审查投标文件和补充证明材料，不得主动的要求供应商提交任何资料，供供应商选择，或者要求或者接受供应商提交的任何资料，并不妨碍其他评标专家的评审工作，倘若发现专家挂牌办理投标业务或处置或行使供应商的权利，或者非法接受供应商提交的，允许要求该专家增加批量文件，追加效力提高发现的，应当按照下列原则进行处理：专家可能还会提回真正的人合法签字授权的文件资料实力意向表合法授权但是个人在入围行列在入围行列专家还是评标专家可以具体还是对方订立有效合同的，不要涉及真正的供应商涉及真正，未在投标文件中声明或撤回的或有其他供应商评审之前就结束了之后是的或是经问中能够供应商下给的优惠自始至终就可以理解看法就是如果说没有的话就不将提倡的问题其他供应商不参加资格资格资格审查现在补办寻求的或是需要补办而明确并不需要补办的，视为该投标文件效力不确定自己负责允许补充的，如果真正的授权委托书无法加持真实的影响不以与其他未参与投标的供应商进行商定交接补充致以留存。供应商或投标文件的效力不被认可资格的补充责任归对或错，要是错直接支持用户上报采购人进行先行终止甲方选择采购和代理机构任何时候要是需要补充过于真实那么在对，" +
                                        Environment.NewLine + s + Environment.NewLine + "" + Environment.NewLine + "");
                                }
                                else if (item.PSYS == "")
                                {
                                    // This branch wraps the looked-up value in line breaks, with
                                    // empty text around it.
                                    string s = currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(pingshenItem, "" + Environment.NewLine + s + Environment.NewLine + "");
                                }
                                else
                                {
                                    // Any other category uses the item's own PSBZ text unchanged.
                                    XmlHelper.WriteNodeValue(pingshenItem, item.PSBZ);
                                }

                                reshenValue.AppendChild(pingshenItem);
                                pingshenItem = xmlDoc.CreateElement("r");
                                // Cell 4 holds FileNodeNew. The row is attached only after all
                                // four cells are built.
                                XmlHelper.WriteAttribute(xmlDoc, "4", pingshenItem, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", pingshenItem, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", pingshenItem, "type");
                                XmlHelper.WriteNodeValue(pingshenItem, item.FileNodeNew);
                                reshenValue.AppendChild(pingshenItem);
                                PingshenValue.AppendChild(reshenValue);
                            }
                        }
                    }

                    // The same variable is reused, now naming the technical score table for its
                    // XPath and the n attribute of every cell.
                    tableCode = "";
                    XmlNode techScoreNode = xmlDoc.SelectSingleNode("/db/column/" + tableCode + "");
                    // Each flag is true when at least one project field carries that KFlag. An
                    // empty ProjectInfoList makes both flags false.
                    bool techProjects = currentProjectInfo.ProjectInfoList.Any(k => k.KFlag == "1");
                    bool constructProjects = currentProjectInfo.ProjectInfoList.Any(k => k.KFlag == "0");
                    if (techScoreNode != null)
                    {
                        // The table is emptied whenever the node exists, before any filtering, so
                        // an empty or fully skipped article list leaves it empty.
                        techScoreNode.InnerXml = string.Empty;
                        if (currentProjectInfo.TechArticlesList != null && currentProjectInfo.TechArticlesList.Count > 0)
                        {
                            int ii = 1;
                            foreach (var article in currentProjectInfo.TechArticlesList)
                            {
                                // Each of the four rules pairs a KFlag flag with an article field
                                // code. Any article matching a rule gets no row and uses no
                                // number.
                                if (!techProjects && article.FieldCode == "") continue;
                                if (techProjects && article.FieldCode == "") continue;
                                if (!constructProjects && article.FieldCode == "") continue;
                                if (constructProjects && article.FieldCode == "") continue;

                                XmlNode overlayNode = xmlDoc.CreateElement("b");
                                XmlHelper.WriteAttribute(xmlDoc, ii.ToString(), overlayNode, "id");
                                // ii advances only for articles that pass the filter, so skipped
                                // articles leave no gap. If the first article is skipped, the
                                // second gets id 1 and c 001.
                                XmlHelper.WriteAttribute(xmlDoc, ii.ToString().PadLeft(3, '0'), overlayNode, "c");
                                ii++;
                                XmlNode r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "1", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "", r, "type");
                                // Cell 1 holds the article title.
                                XmlHelper.WriteNodeValue(r, article.Title);
                                overlayNode.AppendChild(r);

                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "2", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // The article's field code selects which project values fill the
                                // placeholders of the PfbzName template.
                                string fieldCode = article.FieldCode;
                                if (fieldCode == "")
                                {
                                    // string.Format fills {0}, {1} and {2} with the three lookups
                                    // in order, and a null lookup appears as empty text. A
                                    // template using an index past the supplied values throws
                                    // FormatException, and a null template throws
                                    // ArgumentNullException; either ends in a false result.
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PfbzName,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PfbzName,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PfbzName,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else
                                {
                                    // Without a matching field code, PfbzName is written verbatim,
                                    // so any braces in it stay literal.
                                    XmlHelper.WriteNodeValue(r, article.PfbzName);
                                }
                                overlayNode.AppendChild(r);

                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "3", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "", r, "type");
                                // This re-reads the same field code to choose how the PSYS
                                // template is filled for cell 3.
                                fieldCode = article.FieldCode;
                                if (fieldCode == "")
                                {
                                    // Each branch supplies a fixed number of lookups, between one
                                    // and ten. The template must not reference an index beyond
                                    // that count.
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    // Here ten values fill {0} through {9}, each read with its own
                                    // query over ProjectInfoList.
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault(),
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(r, string.Format(article.PSYS,
                                        currentProjectInfo.ProjectInfoList.Where(k => k.FieldCode == "").Select(k => k.Context).FirstOrDefault()));
                                }
                                else
                                {
                                    // PSYS is written verbatim when no field-code branch applies.
                                    XmlHelper.WriteNodeValue(r, article.PSYS);
                                }
                                overlayNode.AppendChild(r);

                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "4", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Cell 4 holds the maximum score.
                                XmlHelper.WriteNodeValue(r, article.PsysMaxScore);
                                overlayNode.AppendChild(r);

                                r = xmlDoc.CreateElement("r");
                                // The minimum-score cell follows.
                                XmlHelper.WriteAttribute(xmlDoc, "", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                XmlHelper.WriteNodeValue(r, article.PsysMinScore);
                                overlayNode.AppendChild(r);

                                r = xmlDoc.CreateElement("r");
                                // The last cell carries the article's FileNodeNew, with fileCode
                                // as its t value.
                                XmlHelper.WriteAttribute(xmlDoc, "fileCode", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + "", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                XmlHelper.WriteNodeValue(r, article.FileNodeNew);
                                overlayNode.AppendChild(r);
                                techScoreNode.AppendChild(overlayNode);
                            }
                        }
                    }

                    // The attachment list is rebuilt from AttachmentFileInfoList each time.
                    XmlNode attachmentfilelist = xmlDoc.SelectSingleNode("/db/attachmentfilelist");
                    if (attachmentfilelist != null)
                    {
                        // The list is cleared whenever the node exists, so a null or empty
                        // attachment list leaves it empty.
                        attachmentfilelist.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null &&
                            currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int ii = 1;
                            // Entries whose Code is aweauto001 are left out, and numbering counts
                            // only the kept entries.
                            foreach (var attachmentFileInfo in currentProjectInfo.AttachmentFileInfoList
                                         .Where(k => k.Code != "aweauto001"))
                            {
                                XmlNode overlayNode = xmlDoc.CreateElement("b");
                                XmlHelper.WriteAttribute(xmlDoc, ii.ToString(), overlayNode, "id");
                                // c is the zero-padded number, as in the other tables, so the
                                // third kept file has id 3 and c 003.
                                XmlHelper.WriteAttribute(xmlDoc, ii.ToString().PadLeft(3, '0'), overlayNode, "c");
                                XmlNode r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "1", r, "t");
                                // The three columns use fixed n codes F4E7, F4E11 and F4E14 rather
                                // than codes derived from a table code.
                                XmlHelper.WriteAttribute(xmlDoc, "F4E7", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Cell 1 repeats the row number. ii is incremented only after
                                // this, so the displayed number equals the id.
                                XmlHelper.WriteNodeValue(r, ii.ToString());
                                overlayNode.AppendChild(r);
                                ii++;
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "2", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "F4E11", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Cell 2 holds the file name.
                                XmlHelper.WriteNodeValue(r, attachmentFileInfo.FileName);
                                overlayNode.AppendChild(r);
                                r = xmlDoc.CreateElement("r");
                                XmlHelper.WriteAttribute(xmlDoc, "3", r, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "F4E14", r, "n");
                                XmlHelper.WriteAttribute(xmlDoc, "text", r, "type");
                                // Cell 3 holds the same fixed submission text for every
                                // attachment.
                                XmlHelper.WriteNodeValue(r, "提交附件");
                                overlayNode.AppendChild(r);
                                attachmentfilelist.AppendChild(overlayNode);
                            }
                        }
                    }

                    // Save overwrites destPath with all edits. It runs before BiaoDuanKongJianSet,
                    // so if that call throws, the file is already written but the method still
                    // returns false.
                    xmlDoc.Save(destPath);
                    // BiaoDuanKongJianSet receives the project and templateXmlPath, which is empty
                    // when the caller omits it.
                    BiaoDuanKongJianSet(currentProjectInfo, templateXmlPath);
                    // This is reached only when every step above completed without throwing.
                    generateResult = true;
                }
            }
            catch (Exception ex)
            {
                // Concatenating the exception writes its full ToString text to the log, including
                // the stack trace, while errorMsg gets only the message.
                LogHelper.WriteLog("" + ex);
                errorMsg = ex.Message;
                // Every caught exception, whether from loading, editing, saving or
                // BiaoDuanKongJianSet, ends in false.
                return false;
            }

            // Reached after the lock, either with true from the completed run or with false from
            // the root-element guard.
            return generateResult;
        }
    }
}
