/*
 * Fills an existing XML result file in place from one bidder's project data. GenerateFile loads
 * the file at destPath and stamps root attributes with the scope, company, hardware and time
 * values. It then lets CheckAndGenerateUtil write the project fields and tables, and rebuilds
 * several named sections from the BidderFileInfo lists: technical articles, primary evaluation
 * entries and attachments. Finally it saves to the same path and calls AddProjectItemToXml.
 * Sections are built as Record elements holding Cell children whose pk, rn, cn and t attributes
 * are set through XmlHelper. The private helpers emit a fixed block of rows and look up
 * BD_FUNC_VALUE by BD_FUNC_CODE.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.Jaltalin
{
    public partial class DataGenerateService_Jaltalin : IDataGenerateService
    {
        /// <summary>
        /// Returns true only after the document is saved and AddProjectItemToXml returns. It
        /// returns false with an empty errorMsg when the loaded file has no root element, and false
        /// with the exception message for any exception thrown inside the try. The whole read,
        /// modify and write cycle runs under one lock. The same lock object is shared with any
        /// other code that locks it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false until the final step. The early return for a missing root therefore
            // reports failure without saving anything.
            bool flag = false;
            // An out parameter must be assigned on every path. Setting it before the try covers
            // the early return, the success path and the catch.
            errorMsg = string.Empty;
            try
            {
                // The lock spans everything from Load to Save and AddProjectItemToXml. Two calls
                // that use the same lock object cannot interleave their reads and writes of the
                // file.
                lock (m_syncIdRoot)
                {
                    //读取文件
                    XmlDocument xmlDoc = new XmlDocument();
                    // A missing or malformed file throws here. That exception ends in the catch
                    // below, so the method returns false with the parser's message.
                    xmlDoc.Load(destPath);
                    //标题
                    XmlElement root = xmlDoc.DocumentElement;
                    // Nothing has been written yet at this point, so the file on disk is left
                    // exactly as it was.
                    if (root == null)
                    {
                        return flag;
                    }

                    //节点设置
                    string filePath = xElementConfig.Attribute("APPLY_SCOPE") == null ? "" : xElementConfig.Attribute("APPLY_SCOPE").Value;
                    // The APPLY_SCOPE value is copied only when the attribute exists and is
                    // non-empty. Otherwise any filePath attribute already in the loaded file is
                    // kept.
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        root.SetAttribute("filePath", filePath);
                    }

                    // SetAttribute replaces an existing attribute of the same name. Regenerating
                    // the same file therefore refreshes these root values rather than duplicating
                    // them.
                    string companyName = EnvironmentTool.GetCompanyName();
                    root.SetAttribute(KvDefine.CompanyName, companyName);
                    // Each hardware string passes through XmlHelper.FormartXmlSpecString before it
                    // is stored, and the same is done for the network card and disk values.
                    root.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    root.SetAttribute("NetworkCard", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    root.SetAttribute("Disk", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Uses the local clock with a 24-hour pattern, so a quarter past two in the
                    // afternoon is written as 14:15:00 after the date part.
                    root.SetAttribute("ReferValue", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    //项目名称、项目编号、项目建设地点、招标人、建设地点、投标报价、投标工期、承包范围
                    CheckAndGenerateUtil.GenerateProjectInfoList(xmlDoc, currentProjectInfo.ProjectInfoList, validInfoList);
                    // Runs before the section rebuilds below. Anything it writes into a node that
                    // is later cleared through InnerXml is replaced by that later step.
                    CheckAndGenerateUtil.GenerateProjectTables(xmlDoc, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                    //处理开标异常
                    XmlNodeList nodeList = xmlDoc.SelectNodes("//*/项目名称");
                    // Appends one new Cell to every match and removes none. Running the method
                    // twice on the same file leaves two Cells under each matching element.
                    foreach (XmlNode node in nodeList)
                    {
                        XmlElement element = xmlDoc.CreateElement("Cell");
                        // As used throughout this file, XmlHelper.WriteAttribute takes the value
                        // before the target node and the attribute name after it.
                        XmlHelper.WriteAttribute(xmlDoc, "行", element, "cn");
                        XmlHelper.WriteAttribute(xmlDoc, "序号", element, "rn");
                        XmlHelper.WriteAttribute(xmlDoc, "值", element, "t");
                        // Looks for a sibling through the parent. Only the exact text 有 selects
                        // the non-empty value; a missing sibling or any other text writes an empty
                        // value.
                        XmlNode exceptionNode = node.SelectSingleNode("../开标异常是否存在");
                        if (exceptionNode != null && exceptionNode.InnerText == "有")
                        {
                            XmlHelper.WriteNodeValue(element, "城市管网");
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(element, "");
                        }
                        node.AppendChild(element);
                    }

                    XmlNode tipNode = xmlDoc.SelectSingleNode("");
                    if (tipNode != null)
                    {
                        string tipContent = "";
                        // When the node has text, that text is kept after a leading newline. For
                        // existing text abc the node becomes NewLine followed by abc; when it is
                        // empty the node is set to an empty string.
                        if (!string.IsNullOrEmpty(tipNode.InnerText))
                        {
                            tipContent = tipContent + Environment.NewLine + tipNode.InnerText;
                        }
                        XmlHelper.WriteNodeValue(tipNode, tipContent);
                    }

                    XmlNode techFileNode = xmlDoc.SelectSingleNode("//*/技术审查文件");
                    // Takes the first F07202 value, or null when no entry has that code. This
                    // testType steers the technical review, qualification and add-file sections
                    // below.
                    string testType = currentProjectInfo.ProjectInfoList.Where(r => r.BD_FUNC_CODE == "F07202").Select(r => r.BD_FUNC_VALUE).FirstOrDefault();
                    if (techFileNode != null)
                    {
                        // Writes the PfbzName of the first article whose FieldText matches. A null
                        // result becomes empty, and any leading run of newline characters is
                        // trimmed off.
                        if (testType == KvDefine.XianXingGongCheng && currentProjectInfo.TechArticlesList != null)
                        {
                            var techArticlesNode = currentProjectInfo.TechArticlesList.Where(r => r.FieldText == "技术标评审包件名称").Select(r => r.PfbzName).FirstOrDefault();
                            XmlHelper.WriteNodeValue(techFileNode, (techArticlesNode ?? "").TrimStart(Environment.NewLine.ToCharArray()));
                        }
                        else
                        {
                            // For other test types, or when there is no article list, the node is
                            // cleared so that text from an earlier run does not remain.
                            XmlHelper.WriteNodeValue(techFileNode, "");
                        }
                    }

                    //格式
                    var zzContent = Env_JaltaLin.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "投标人资质评审项目", true);
                    // The two calls differ in the table name and the last flag passed to
                    // GetZzContent, and each result goes to its own XPath target.
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, @"//*/投标文件中需通过审查的内容", zzContent);

                    //格式
                    var jsContent = Env_JaltaLin.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "竞赛项资质评审项目", false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, @"//*/竞赛项中需通过审查的内容", jsContent);

                    var temNode = xmlDoc.SelectSingleNode("//*/开标异常处理方式");
                    // Both version comparisons are computed even when temNode is absent. eqRt is
                    // tested first, so the second branch runs only when eqRt is false and
                    // compareRt is false. In any other case temNode keeps its loaded content.
                    var compareRt = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "20200901", false);
                    var eqRt = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "20210428", true);
                    if (temNode != null)
                    {
                        if (eqRt)
                        {
                            // Reads the F00125 value, or null when the code is missing.
                            string exceptionNode = currentProjectInfo.ProjectInfoList.Where(r => r.BD_FUNC_CODE == "F00125").Select(r => r.BD_FUNC_VALUE).FirstOrDefault();
                            string content = "由于" + (exceptionNode == "" ? "" : "") + "导致以下部分时间段内项目失联，详见开标异常处理时间段表格";
                            if (GetProjectValue(currentProjectInfo, "") == "")
                            {
                                string exceptionDetail = GetProjectValue(currentProjectInfo, "");
                                content = content + "" + exceptionDetail + "";
                            }
                            else
                            {
                                content += "";
                            }

                            // Replaces the node text with the assembled sentence.
                            XmlHelper.WriteNodeValue(temNode, content);
                        }
                        else if (!compareRt)
                        {
                            // All the option values are read before the string is built, so each
                            // one is looked up once no matter how often it is compared.
                            string exceptionNode = currentProjectInfo.ProjectInfoList.Where(r => r.BD_FUNC_CODE == "F00125").Select(r => r.BD_FUNC_VALUE).FirstOrDefault();
                            string optionValue2 = GetProjectValue(currentProjectInfo, "");
                            string optionValue3 = GetProjectValue(currentProjectInfo, "");
                            string optionValue4 = GetProjectValue(currentProjectInfo, "");
                            string fillValue1 = GetProjectValue(currentProjectInfo, "");
                            string fillValue2 = GetProjectValue(currentProjectInfo, "");

                            // Each option line writes the Y mark into the box that matches the
                            // stored value and N into the other. A null or empty fill value
                            // becomes the literal text "&#xD;" instead of nothing.
                            string content = "" + Environment.NewLine +
                                        "" + (exceptionNode == "" ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + "" + (exceptionNode == "" ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + "" + Environment.NewLine +
                                        "" + (optionValue2 == "" ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + KvDefine.Has + (optionValue2 == KvDefine.No ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + KvDefine.No + Environment.NewLine +
                                        "" + (optionValue3 == "" ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + KvDefine.Has + (optionValue3 == KvDefine.No ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + KvDefine.No + Environment.NewLine +
                                        "" + (optionValue4 == "" ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + "" + Environment.NewLine +
                                        "" + (optionValue4 == "" ? KvDefine.CheckBoxY : KvDefine.CheckBoxN) + "" + (string.IsNullOrEmpty(fillValue1) ? "&#xD;" : fillValue1) + "" + Environment.NewLine +
                                        "" + Environment.NewLine +
                                        "" + (string.IsNullOrEmpty(fillValue2) ? "&#xD;" : fillValue2) + "";

                            // Overwrites the whole node text with the multi-line checkbox block.
                            XmlHelper.WriteNodeValue(temNode, content);
                        }
                    }

                    //资格评审文件内容
                    var qualFileNode = xmlDoc.SelectSingleNode("//*/评委会评议文件");
                    //技术评审文件内容
                    var techReviewFileNode = xmlDoc.SelectSingleNode("//*/技术评审文件内容");

                    // Cleared whenever the node exists, even when the test type or missing data
                    // means no records are added back below.
                    if (techReviewFileNode != null)
                    {
                        techReviewFileNode.InnerXml = "";
                    }

                    // Finds the table by its exact name. Rows are built only for the
                    // XianXingGongCheng test type.
                    var techReviewTable = currentProjectInfo.ProjectTableList.FirstOrDefault(r => r.TableName == "技术评审标准设置方案");
                    if (techReviewTable != null && testType == KvDefine.XianXingGongCheng)
                    {
                        int count = 1;
                        // validTableList is optional. When it is null or has no entry with the
                        // table's Id, validInfoTable is null and no rows are produced.
                        var validInfoTable = validTableList?.FirstOrDefault(r => r.Id == techReviewTable.Id);
                        if (currentProjectInfo.TechArticlesList != null && validInfoTable != null && techReviewFileNode != null)
                        {
                            foreach (var table in currentProjectInfo.TechArticlesList)
                            {
                                // idx counts from 1 in article order. It becomes the record's pk,
                                // and its code from CheckAndGenerateUtil.GetJGCode becomes rn.
                                int idx = count++;

                                XmlNode record = xmlDoc.CreateElement("Record");
                                XmlHelper.WriteAttribute(xmlDoc, idx.ToString(), record, "pk");
                                var colNameCode = CheckAndGenerateUtil.GetJGCode(idx);
                                XmlHelper.WriteAttribute(xmlDoc, colNameCode, record, "rn");
                                //序号
                                XmlNode NumberCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteNodeValue(NumberCell, table.Number);
                                // Each record gets nine cells with cn 1 to 9. Every rn comes from
                                // GetColumnCode with the table code and the same number. The cells
                                // hold Number, Title, TotalMaxScore, TitleNum, PfbzName,
                                // ScoreHeight, ScoreLow, FileNodeNew and Name, in that order. A
                                // new column must continue this num sequence.
                                int num = 1;
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), NumberCell, "cn");
                                var colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, NumberCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", NumberCell, "t");
                                record.AppendChild(NumberCell);
                                //2
                                num++;
                                XmlNode titleCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), titleCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, titleCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", titleCell, "t");
                                XmlHelper.WriteNodeValue(titleCell, table.Title);
                                record.AppendChild(titleCell);
                                //3
                                num++;
                                XmlNode totalMaxScoreCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), totalMaxScoreCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, totalMaxScoreCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", totalMaxScoreCell, "t");
                                XmlHelper.WriteNodeValue(totalMaxScoreCell, table.TotalMaxScore);
                                record.AppendChild(totalMaxScoreCell);
                                //4
                                num++;
                                XmlNode titleNumCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), titleNumCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, titleNumCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", titleNumCell, "t");
                                XmlHelper.WriteNodeValue(titleNumCell, table.TitleNum);
                                record.AppendChild(titleNumCell);
                                //5
                                num++;
                                XmlNode pfbzNameCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), pfbzNameCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, pfbzNameCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", pfbzNameCell, "t");
                                XmlHelper.WriteNodeValue(pfbzNameCell, table.PfbzName);
                                record.AppendChild(pfbzNameCell);
                                //6
                                num++;
                                XmlNode scoreHeightCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), scoreHeightCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, scoreHeightCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", scoreHeightCell, "t");
                                XmlHelper.WriteNodeValue(scoreHeightCell, table.ScoreHeight);
                                record.AppendChild(scoreHeightCell);
                                //7
                                num++;
                                XmlNode scoreLowCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), scoreLowCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, scoreLowCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", scoreLowCell, "t");
                                XmlHelper.WriteNodeValue(scoreLowCell, table.ScoreLow);
                                record.AppendChild(scoreLowCell);
                                //8
                                num++;
                                XmlNode fileNodeCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), fileNodeCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, fileNodeCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", fileNodeCell, "t");
                                // Literal "&#xD;" text is removed here only, for this column. The
                                // same field is written unaltered in the result table below.
                                XmlHelper.WriteNodeValue(fileNodeCell, table.FileNodeNew.Replace("&#xD;", ""));
                                // Calling Replace on a null FileNodeNew throws. That exception is
                                // caught below and ends the whole generation with false before
                                // anything is saved.
                                record.AppendChild(fileNodeCell);
                                //9
                                num++;
                                XmlNode nameCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, num.ToString(), nameCell, "cn");
                                colName = CheckAndGenerateUtil.GetColumnCode(validInfoTable.Code, num);
                                XmlHelper.WriteAttribute(xmlDoc, colName, nameCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "Text", nameCell, "t");
                                XmlHelper.WriteNodeValue(nameCell, table.Name);
                                record.AppendChild(nameCell);

                                // Records are appended in TechArticlesList order under the cleared
                                // node.
                                techReviewFileNode.AppendChild(record);
                            }
                        }

                    }

                    if (qualFileNode != null)
                    {
                        // Only these two test types rebuild the qualification section. For any
                        // other type its loaded content stays unless the add-file branch below
                        // clears it.
                        if ((testType == KvDefine.TiaoJianZaiSha) || (testType == KvDefine.KaiJianCheXiao))
                        {
                            qualFileNode.InnerXml = "";
                            // The common block fills rows 1 to 19 and returns 20. The nine rows
                            // added after it are therefore numbered 20 to 28.
                            int count = AppendCommonFileNodes(xmlDoc, qualFileNode, KvDefine.QianGeQingKuang, 1);
                            string firstContent = GetProjectValue(currentProjectInfo, "");
                            // When the version comparison on the config attribute is true, an
                            // extra line is appended after the first value.
                            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(currentProjectInfo.XElementConfig, ""), "", true))
                            {
                                firstContent = firstContent + Environment.NewLine + "";
                            }
                            // count++ passes the current row number and then advances it, so each
                            // of these calls takes the next row in sequence.
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "水利工程", firstContent, "Text"));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "", "", ""));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "电气", GetProjectValue(currentProjectInfo, ""), "Text"));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "", GetProjectValue(currentProjectInfo, "") + Environment.NewLine + "", ""));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "其它", GetProjectValue(currentProjectInfo, "") + Environment.NewLine + "" + Environment.NewLine + "", "Text"));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "", GetProjectValue(currentProjectInfo, ""), "Text"));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "", GetProjectValue(currentProjectInfo, ""), "Text"));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "", GetProjectValue(currentProjectInfo, ""), ""));
                            qualFileNode.AppendChild(CreateTbxxNode(xmlDoc, KvDefine.QianGeQingKuang, "", count++, "", "", GetProjectValue(currentProjectInfo, ""), ""));
                        }
                    }

                    var addFileNode = xmlDoc.SelectSingleNode("");
                    // This block requires qualFileNode too, and it empties that node. For the
                    // XianXingGongCheng type, the qualification section ends up empty and the rows
                    // are written under addFileNode instead.
                    if (addFileNode != null && testType == KvDefine.XianXingGongCheng && qualFileNode != null && currentProjectInfo.TechArticlesList != null)
                    {
                        addFileNode.InnerXml = "";
                        qualFileNode.InnerXml = "";
                        // The counter starts at 1 again for this node. After the 19 common rows,
                        // the five added here take rows 20 to 24.
                        int count = AppendCommonFileNodes(xmlDoc, addFileNode, "", 1);
                        string firstContent = GetProjectValue(currentProjectInfo, "");
                        if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(currentProjectInfo.XElementConfig, ""), "", true))
                        {
                            firstContent = firstContent + Environment.NewLine + "";
                        }
                        addFileNode.AppendChild(CreateTbxxNode(xmlDoc, "", "", count++, "", "水利工程", firstContent, "Text"));
                        addFileNode.AppendChild(CreateTbxxNode(xmlDoc, "", "", count++, "", "其它", GetProjectValue(currentProjectInfo, "") + Environment.NewLine + "" + Environment.NewLine + "", "Text"));
                        addFileNode.AppendChild(CreateTbxxNode(xmlDoc, "", "", count++, "", "", GetProjectValue(currentProjectInfo, "") + Environment.NewLine + "" + Environment.NewLine + "", "Text"));
                        addFileNode.AppendChild(CreateTbxxNode(xmlDoc, "", "", count++, "", "电气", GetProjectValue(currentProjectInfo, ""), "Text"));
                        addFileNode.AppendChild(CreateTbxxNode(xmlDoc, "", "", count++, "", "", GetProjectValue(currentProjectInfo, ""), ""));
                    }

                    //结果文件----结果表
                    string tableCode = "";
                    var resultFileNode = xmlDoc.SelectSingleNode("" + tableCode + "");
                    // The section is emptied first, so a null or empty PrimaryEvaluateInfoList
                    // leaves it with no records.
                    if (resultFileNode != null)
                    {
                        resultFileNode.InnerXml = string.Empty;
                        if (currentProjectInfo.PrimaryEvaluateInfoList != null && currentProjectInfo.PrimaryEvaluateInfoList.Count > 0)
                        {
                            int index = 1;
                            foreach (var table in currentProjectInfo.PrimaryEvaluateInfoList)
                            {
                                XmlNode record = xmlDoc.CreateElement("Record");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), record, "pk");
                                // rn is the index padded to three digits: 7 gives 007. PadLeft
                                // never truncates, so 1234 stays 1234.
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), record, "rn");
                                XmlNode NumberCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num1, NumberCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, NumberCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, NumberCell, "t");
                                XmlHelper.WriteNodeValue(NumberCell, table.TitleNum);
                                record.AppendChild(NumberCell);

                                // The record's pk and rn were already written above, so advancing
                                // the index here affects only the next record.
                                index++;
                                XmlNode validCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num5, validCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, validCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, validCell, "t");
                                XmlHelper.WriteNodeValue(validCell, table.PSYS);
                                record.AppendChild(validCell);

                                validCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num6, validCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, validCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, validCell, "t");
                                // The Num6 cell depends on PSYS. The three named categories write
                                // a prefix line followed by a project value, with the third also
                                // getting extra trailing lines. Any other PSYS writes PSBZ
                                // unchanged.
                                if (table.PSYS == "水利工程")
                                {
                                    string waterValue = GetProjectValue(currentProjectInfo, "");
                                    XmlHelper.WriteNodeValue(validCell, "" + Environment.NewLine + waterValue);
                                }
                                else if (table.PSYS == "电气")
                                {
                                    string electricValue = GetProjectValue(currentProjectInfo, "");
                                    XmlHelper.WriteNodeValue(validCell, "" + Environment.NewLine + electricValue);
                                }
                                else if (table.PSYS == "其它")
                                {
                                    string otherValue = GetProjectValue(currentProjectInfo, "");
                                    XmlHelper.WriteNodeValue(validCell, "" + Environment.NewLine + otherValue + Environment.NewLine + "（取电设备拟使用单位审核确认）" + Environment.NewLine + "");
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(validCell, table.PSBZ);
                                }
                                record.AppendChild(validCell);

                                validCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num7, validCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, validCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, validCell, "t");
                                XmlHelper.WriteNodeValue(validCell, table.FileNodeNew);
                                record.AppendChild(validCell);

                                resultFileNode.AppendChild(record);
                            }
                        }
                    }

                    tableCode = "";
                    var techScoreFileNode = xmlDoc.SelectSingleNode("" + tableCode + "");
                    bool hasFirstType = currentProjectInfo.ProjectInfoList.Any(r => r.BD_FUNC_CODE == "");
                    bool hasSecondType = currentProjectInfo.ProjectInfoList.Any(r => r.BD_FUNC_CODE == "");
                    if (techScoreFileNode != null)
                    {
                        // Emptied before rebuilding, and nothing is added back when the article
                        // list is null or empty.
                        techScoreFileNode.InnerXml = string.Empty;
                        if (currentProjectInfo.TechArticlesList != null && currentProjectInfo.TechArticlesList.Count > 0)
                        {
                            int index = 1;
                            foreach (var article in currentProjectInfo.TechArticlesList)
                            {
                                // Articles are skipped according to whether ProjectInfoList
                                // contains certain codes. The index advances only for kept
                                // articles, so pk and rn stay contiguous, for example 001, 002,
                                // 003 even when articles in between are skipped.
                                if (!hasFirstType && article.FieldCode == "")
                                {
                                    continue;
                                }
                                if (hasFirstType && article.FieldCode == "")
                                {
                                    continue;
                                }
                                if (!hasSecondType && article.FieldCode == "")
                                {
                                    continue;
                                }
                                if (hasSecondType && article.FieldCode == "")
                                {
                                    continue;
                                }

                                XmlNode record = xmlDoc.CreateElement("Record");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), record, "pk");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), record, "rn");
                                index++;

                                XmlNode scoreCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num1, scoreCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, scoreCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "", scoreCell, "t");
                                XmlHelper.WriteNodeValue(scoreCell, article.Title);
                                record.AppendChild(scoreCell);

                                scoreCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num5, scoreCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, scoreCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, scoreCell, "t");
                                string fieldCode = article.FieldCode;
                                // For matching field codes, PfbzName is used as a composite format
                                // string filled from the looked-up values in order: a template
                                // {0}-{1} with values A and B gives A-B. A missing code yields
                                // null, which formats as empty. A placeholder index past the array
                                // length throws FormatException and fails the whole call.
                                if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PfbzName, GetProjectValues(currentProjectInfo, "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PfbzName, GetProjectValues(currentProjectInfo, "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PfbzName, GetProjectValues(currentProjectInfo, "", "", "", "")));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, article.PfbzName);
                                }
                                record.AppendChild(scoreCell);

                                scoreCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num6, scoreCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, scoreCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "", scoreCell, "t");
                                fieldCode = article.FieldCode;
                                if (fieldCode == "")
                                {
                                    // The same formatting scheme applies to PSYS here, with a
                                    // different set of codes per field code. Literal braces in the
                                    // template must be doubled or string.Format throws.
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "", "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "", "", "", "", "", "", "", "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "", "", "", "", "", "", "", "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "", "", "", "", "", "", "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "", "", "")));
                                }
                                else if (fieldCode == "")
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, string.Format(article.PSYS, GetProjectValues(currentProjectInfo, "")));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(scoreCell, article.PSYS);
                                }
                                record.AppendChild(scoreCell);

                                scoreCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num7, scoreCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, scoreCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, scoreCell, "t");
                                // The last three cells hold the maximum score in Num7, the minimum
                                // score in Num8 and FileNodeNew in Num9.
                                XmlHelper.WriteNodeValue(scoreCell, article.PsysMaxScore);
                                record.AppendChild(scoreCell);

                                scoreCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num8, scoreCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, scoreCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, scoreCell, "t");
                                XmlHelper.WriteNodeValue(scoreCell, article.PsysMinScore);
                                record.AppendChild(scoreCell);

                                scoreCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Num9, scoreCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, tableCode + KvDefine.Part2, scoreCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, scoreCell, "t");
                                XmlHelper.WriteNodeValue(scoreCell, article.FileNodeNew);
                                record.AppendChild(scoreCell);

                                techScoreFileNode.AppendChild(record);
                            }
                        }
                    }

                    //身份证明文件内容
                    var idFileNode = xmlDoc.SelectSingleNode("//*/身份证明文件内容");
                    if (idFileNode != null)
                    {
                        // Emptied first, so a null or empty attachment list leaves the section
                        // with no records.
                        idFileNode.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int index = 1;
                            // Only attachments whose IsDel is exactly the string 0 are written.
                            // The numbering counts only those attachments, so it has no gaps.
                            foreach (var netFile in currentProjectInfo.AttachmentFileInfoList.Where(r => r.IsDel == "0"))
                            {
                                #region 存储数据节点

                                XmlNode record = xmlDoc.CreateElement("Record");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), record, "pk");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), record, "rn");
                                XmlNode bunchNumCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.A, bunchNumCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, "", bunchNumCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, "no", bunchNumCell, "t");
                                // Column A repeats the record's running number as its visible
                                // text, before index is advanced for the next attachment.
                                XmlHelper.WriteNodeValue(bunchNumCell, index.ToString());
                                record.AppendChild(bunchNumCell);
                                index++;

                                XmlNode qualCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.B, qualCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, "", qualCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, qualCell, "t");
                                XmlHelper.WriteNodeValue(qualCell, netFile.FileName);
                                record.AppendChild(qualCell);

                                XmlNode tagCell = xmlDoc.CreateElement("Cell");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.D, tagCell, "cn");
                                XmlHelper.WriteAttribute(xmlDoc, "", tagCell, "rn");
                                XmlHelper.WriteAttribute(xmlDoc, KvDefine.Text, tagCell, "t");
                                XmlHelper.WriteNodeValue(tagCell, KvDefine.QZhiSM);
                                record.AppendChild(tagCell);

                                idFileNode.AppendChild(record);
                                #endregion
                            }
                        }
                    }
                    // This is the only write to disk. Any exception before this line leaves the
                    // file exactly as it was loaded.
                    xmlDoc.Save(destPath);

                    // Runs after the save. If it throws, the method returns false even though
                    // destPath has already been rewritten.
                    AddProjectItemToXml(currentProjectInfo, templateXmlPath);

                    flag = true;
                }
            }
            catch (Exception ex)
            {
                // The log gets the full exception text, including the stack trace, while the
                // caller receives only ex.Message.
                LogHelper.WriteLog("解析或写出文件失败！" + ex.ToString());
                errorMsg = ex.Message;
                return false;
            }
            return flag;
        }

        /// <summary>
        /// Appends three fixed rows and then one row per rowContents entry, all in column A and all
        /// under the given sheet name. It returns the next free row number, so starting at 1 it
        /// writes rows 1 to 19 and returns 20.
        /// </summary>
        private int AppendCommonFileNodes(XmlDocument xmlDoc, XmlNode parentNode, string sheetName, int count)
        {
            parentNode.AppendChild(CreateTbxxNode(xmlDoc, sheetName, "A", count++, "文件名称", "", "" + Environment.NewLine + "", "Text"));
            parentNode.AppendChild(CreateTbxxNode(xmlDoc, sheetName, "A", count++, "文件名称", "", "", ""));
            parentNode.AppendChild(CreateTbxxNode(xmlDoc, sheetName, "A", count++, "文件名称", "", "", ""));
            // Adding or removing an entry shifts the row numbers of every row that callers append
            // after this block.
            string[] rowContents = { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            foreach (string rowContent in rowContents)
            {
                parentNode.AppendChild(CreateTbxxNode(xmlDoc, sheetName, "A", count++, "文件名称", "", rowContent, "Text"));
            }
            return count;
        }

        /// <summary>
        /// Returns the BD_FUNC_VALUE of the first entry with the given code, or null when none
        /// matches. A null ProjectInfoList throws.
        /// </summary>
        private static string GetProjectValue(BidderFileInfo projectInfo, string code)
        {
            return projectInfo.ProjectInfoList.Where(r => r.BD_FUNC_CODE == code).Select(r => r.BD_FUNC_VALUE).FirstOrDefault();
        }

        /// <summary>
        /// Looks up each code in order and boxes the result as an object, giving an argument array
        /// string.Format can take directly. Missing codes leave null entries in place, so the
        /// positions still line up with the placeholders.
        /// </summary>
        private static object[] GetProjectValues(BidderFileInfo projectInfo, params string[] codes)
        {
            return codes.Select(code => (object)GetProjectValue(projectInfo, code)).ToArray();
        }
    }
}
