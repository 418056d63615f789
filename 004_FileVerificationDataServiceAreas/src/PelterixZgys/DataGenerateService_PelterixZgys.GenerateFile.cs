/*
 * Fills in a bidder's evaluation XML file in place. GenerateFile loads the document at destPath
 * and stamps its root with the company name, hardware details and the current time. It then hands
 * the document to CheckAndGenerateUtil and Env_PelterixZgys for project data and
 * organisation-design sections. After that it writes notice cells, overview and risk-analysis
 * text, and three review tables, and saves back to the same path. Two flags decide much of the
 * output: a version comparison on the project's update version, and whether any project entry
 * comes from PelterixZgys_Sfqysbffb. All work runs under lockObject, and every keyed value goes
 * through the local GetInfoValue helper over ProjectInfoList.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.PelterixZgys;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.PelterixZgys
{
    /// <summary>
    /// //施工总承包
    /// </summary>
    public partial class DataGenerateService_PelterixZgys : IDataGenerateService
    {
        /// <summary>
        /// Returns true only after the document has been saved and UpdateLogoFile has returned. It
        /// returns false without saving when the loaded document has no root element. When anything
        /// throws, it logs the exception, copies ex.Message into errorMsg and returns false.
        /// validInfoList and validTableList are only passed on to CheckAndGenerateUtil. SelectList
        /// and bunchInfo are not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false unless the whole locked block reaches its end, so every early exit
            // reports failure.
            bool result = false;
            // An out parameter must be assigned on every path, so it starts empty and is
            // overwritten only in the catch.
            errorMsg = string.Empty;
            try
            {
                // Load, edit and save happen inside one lock on lockObject. Two calls that share
                // that object therefore cannot interleave their writes to the file at destPath.
                lock (lockObject)
                {
                    //加载xml
                    XmlDocument xmlDoc = new XmlDocument();
                    // The file at destPath is both the input and the output. Everything below
                    // edits the loaded copy, and it reaches disk only at the Save near the end.
                    xmlDoc.Load(destPath);
                    XmlElement root = xmlDoc.DocumentElement;
                    if (root == null)
                    {
                        // No edits are saved on this path, and errorMsg stays empty even though
                        // the method reports failure.
                        return false;
                    }

                    // A missing or empty type attribute on the config leaves the root's Type
                    // attribute as it was in the loaded file.
                    var strType = xElementConfig.Attribute("type") == null ? "" : xElementConfig.Attribute("type").Value;
                    if (!string.IsNullOrEmpty(strType))
                    {
                        root.SetAttribute("Type", strType);
                    }

                    //是否使用标段分包
                    bool SFBDFB = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, Versions.Ver_20230601, true);

                    // These five root attributes are rewritten on every call, so the file records
                    // the machine and the moment of the latest generation. Each hardware string
                    // passes through XmlHelper.FormartXmlSpecString before being set.
                    string companyName = EnvironmentTool.GetCompanyName();
                    root.SetAttribute("PFZJ_ZWQRZH", companyName);
                    root.SetAttribute("PFZJ_ZWQRJSSH", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    root.SetAttribute("PFZJ_ZWQRJYCJSSH", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    root.SetAttribute("PFZJ_ZWQRYPSSH", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Uses local time with a 24-hour clock, e.g. 2:05:09 pm on the 3rd day of the
                    // 4th month is written as yyyy-04-03 14:05:09.
                    root.SetAttribute("PFZJ_ZWQRRQ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    // Project info entries go into the document first. Later steps read the same
                    // ProjectInfoList directly, not from what this call wrote.
                    CheckAndGenerateUtil.GenerateProjectInfoList(xmlDoc, currentProjectInfo.ProjectInfoList, validInfoList);

                    // Table content is generated from the config element and the project before
                    // the notice cells below are appended.
                    CheckAndGenerateUtil.GenerateProjectTables(xmlDoc, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                    //现场踏勘
                    foreach (XmlNode xmlNode2000 in xmlDoc.SelectNodes("Root/xxgs_sgzcbgczljgc_zbgg/xxgs"))
                    {
                        XmlElement element = xmlDoc.CreateElement("x");
                        XmlHelper.WriteAttribute(xmlDoc, "ggxh", element, "s");
                        XmlHelper.WriteAttribute(xmlDoc, "ggbt", element, "t");
                        XmlHelper.WriteAttribute(xmlDoc, "ggnr", element, "str");
                        XmlNode csrysl = xmlNode2000.SelectSingleNode("csrysl");
                        if (csrysl != null && csrysl.InnerText == "是")
                        {
                            // The text must match exactly. Surrounding whitespace around "是" falls
                            // to the empty branch.
                            XmlHelper.WriteNodeValue(element, ZgysCommon.XM_6);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(element, "");
                        }
                        // The cell is appended, so existing children of xxgs are kept and the new
                        // x comes last.
                        xmlNode2000.AppendChild(element);
                    }


                    //答疑补遗
                    foreach (XmlNode xmlNode2000 in xmlDoc.SelectNodes("Root/xxgs_sgzcbgczljgc_dybysm/xxgs"))
                    {
                        XmlElement element = xmlDoc.CreateElement("x");
                        XmlHelper.WriteAttribute(xmlDoc, "ggxh", element, "s");
                        XmlHelper.WriteAttribute(xmlDoc, "ggbt", element, "t");
                        XmlHelper.WriteAttribute(xmlDoc, "ggnr", element, "str");
                        XmlNode csrysl = xmlNode2000.SelectSingleNode("csrysl");
                        if (csrysl != null && csrysl.InnerText == "是")
                        {
                            XmlHelper.WriteNodeValue(element, ZgysCommon.XM_7);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(element, "");
                        }
                        xmlNode2000.AppendChild(element);
                    }


                    //投标文件澄清及其补充文件
                    foreach (XmlNode xmlNode2000 in xmlDoc.SelectNodes("Root/xxgs_sgzcbgczljgc_tbwjclgysccbc/xxgs"))
                    {
                        XmlElement element = xmlDoc.CreateElement("x");
                        XmlHelper.WriteAttribute(xmlDoc, "ggxh", element, "s");
                        XmlHelper.WriteAttribute(xmlDoc, "ggbt", element, "t");
                        XmlHelper.WriteAttribute(xmlDoc, "ggnr", element, "str");
                        XmlNode csrysl = xmlNode2000.SelectSingleNode("csrysl");
                        if (csrysl != null && csrysl.InnerText == "是")
                        {
                            XmlHelper.WriteNodeValue(element, ZgysCommon.XM_8);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(element, "");
                        }
                        xmlNode2000.AppendChild(element);
                    }


                    // Subcontracting is taken to be chosen when any project entry comes from
                    // PelterixZgys_Sfqysbffb, whatever its value. It decides which of the two primary
                    // tables gets filled and affects the tech-review wording.
                    bool SFFB = currentProjectInfo.ProjectInfoList.Any(c => c.DataSource == "PelterixZgys_Sfqysbffb");

                    //施工组织设计章节【工程概况】章节
                    var fileNode = xmlDoc.SelectSingleNode(@"Root/sgzzsj_sgzzsjw/sgzzsj_gcgkw");
                    // The overview text is written only when all three hold: the node exists, the
                    // version comparison is true, and SFFB is set. Otherwise the node keeps
                    // whatever the loaded file had.
                    if (fileNode != null && SFBDFB && SFFB)
                    {
                        // FirstOrDefault with ?. gives null when no entry has that code.
                        // Concatenating null adds nothing, so the node then receives the fixed
                        // prefix alone.
                        var strContext = currentProjectInfo.ProjectInfoList.FirstOrDefault(c => c.FileNodeNew == "GCZCBZGYS_TBRZH_0028")?.InfoValue;
                        strContext = "分包人建设项目工程概况" + strContext;
                        XmlHelper.WriteNodeValue(fileNode, strContext);
                    }


                    if (xElementConfig.Attribute("type") != null)
                    {
                        var val = xElementConfig.Attribute("type").Value;
                    }

                    // All seven sections are built from the same ProjectTableList. The A, B, C and
                    // D sections pass the sgbz key, and the A1, B1 and C1 sections pass the gsbz
                    // key. The first flag is true for A, B and C and false for the rest. Exactly
                    // one of the last three flags is true in each call. Note that D and A1 pass
                    // identical flags and differ only in the key.
                    var varitem_A = Env_PelterixZgys.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "sgzz_sgzzsj_sgbzsgzzsj_A", isQyzz: true, true, false, false);
                    // SetXmlContent places each result at its fixed path under sgzzsj_sgzzsjw.
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "Root/sgzzsj_sgzzsjw/sgzzsj_sgbzsgzzsj_A", varitem_A);

                    var varitem_B = Env_PelterixZgys.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "sgzz_sgzzsj_sgbzsgzzsj_A", true, false, true, false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "Root/sgzzsj_sgzzsjw/sgzzsj_sgbzsgzzsj_B", varitem_B);

                    var varitem_C = Env_PelterixZgys.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "sgzz_sgzzsj_sgbzsgzzsj_A", true, false, false, true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "Root/sgzzsj_sgzzsjw/sgzzsj_sgbzsgzzsj_C", varitem_C);

                    var varitem_D = Env_PelterixZgys.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "sgzz_sgzzsj_sgbzsgzzsj_A", false, true, false, false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "Root/sgzzsj_sgzzsjw/sgzzsj_sgbzsgzzsj_D", varitem_D);

                    var varitem_A1 = Env_PelterixZgys.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "sgzz_sgzzsj_gsbzsgzzsj_A", isQyzz: false, true, false, false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "Root/sgzzsj_sgzzsjw/sgzzsj_gsbzsgzzsj_A", varitem_A1);

                    var varitem_B1 = Env_PelterixZgys.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "sgzz_sgzzsj_gsbzsgzzsj_A", false, false, true, false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "Root/sgzzsj_sgzzsjw/sgzzsj_gsbzsgzzsj_B", varitem_B1);

                    var varitem_C1 = Env_PelterixZgys.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "sgzz_sgzzsj_gsbzsgzzsj_A", false, false, false, true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "Root/sgzzsj_sgzzsjw/sgzzsj_gsbzsgzzsj_C", varitem_C1);


                    //经济风险分析 合同补充协议
                    var fileNode2 = xmlDoc.SelectSingleNode(@"Root/sgzzsj_sgzzsjw/sgzzsj_fxjjhtbc");
                    // Unlike the overview text above, this node is written whenever the version
                    // comparison holds. SFFB is not checked here.
                    if (SFBDFB && fileNode2 != null)
                    {
                        var str20220928 = currentProjectInfo.ProjectInfoList.FirstOrDefault(c => c.FileNodeNew == "GCZCBZGYS_TBRZH_0028")?.InfoValue;
                        // Only an exact "否" selects the first bracket text. A missing entry gives
                        // null, which is not "否", so it takes the second text. For example, a
                        // value of "否" gives the prefix + "（招标文件中" + "风险分析：".
                        str20220928 = "分包人建设项目工程概况" + (str20220928 == "否" ? "（招标文件中" : "（已核编制的）") + "风险分析：";
                        // The extra analysis is appended only when the DLJG_0700 entry is exactly
                        // "是". Then the DLJG_0702 value sits between the fixed label and the end
                        // marker, and a missing 0702 entry adds nothing. Any other value, or no
                        // entry, appends "无。".
                        if (currentProjectInfo.ProjectInfoList.FirstOrDefault(c => c.FileNodeNew == "GCZCBZGYS_DLJG_0700")?.InfoValue == "是")
                        {
                            str20220928 = str20220928 + "东道国危险及安全风险分析" +
                                currentProjectInfo.ProjectInfoList.FirstOrDefault(c => c.FileNodeNew == "GCZCBZGYS_DLJG_0702")?.InfoValue +
                                "RISK_ANALYSIS_END";
                        }
                        else
                        {
                            str20220928 = str20220928 + "无。";
                        }
                        XmlHelper.WriteNodeValue(fileNode2, str20220928);
                    }


                    #region 履约评审/技术评审

                    string sectionName = "PRIMARY_EVALUATE_A";
                    string sectionNameFb = "PRIMARY_EVALUATE_B";
                    // Both lookups use the same prefix and suffix around the section name, so each
                    // table is found by its name alone. A table whose node is absent is skipped
                    // without error.
                    var nodePrimary = xmlDoc.SelectSingleNode("XPATH_PREFIX" + sectionName + "XPATH_SUFFIX");
                    var nodePrimaryFb = xmlDoc.SelectSingleNode("XPATH_PREFIX" + sectionNameFb + "XPATH_SUFFIX");
                    if (nodePrimary != null)
                    {
                        // Clearing first drops rows left from an earlier generation. The node is
                        // emptied even when SFFB sends the rows to the other table, so only one of
                        // the two ends up with content.
                        nodePrimary.InnerXml = string.Empty;
                        if (!SFFB)
                        {
                            nodePrimary.InnerXml = string.Empty;
                            // A null or empty PrimaryEvaluateInfoList leaves the table empty but
                            // present.
                            if (currentProjectInfo.PrimaryEvaluateInfoList != null && currentProjectInfo.PrimaryEvaluateInfoList.Count > 0)
                            {
                                int index = 1;
                                foreach (PrimaryEvaluateInfo info in currentProjectInfo.PrimaryEvaluateInfoList)
                                {
                                    XmlNode row = xmlDoc.CreateElement("PS_ROW");
                                    // PS_INDEX is the plain counter and PS_NO is the counter
                                    // padded to three digits. For example, 7 gives "7" and "007",
                                    // and 1000 gives "1000" because PadLeft never truncates.
                                    XmlHelper.WriteAttribute(xmlDoc, index.ToString(), row, "PS_INDEX");
                                    XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), row, "PS_NO");

                                    XmlNode cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL1", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL1", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL1_STR", cell, "str");
                                    XmlHelper.WriteNodeValue(cell, info.TitleNum);
                                    row.AppendChild(cell);
                                    // The counter advances right after the first cell. The rest of
                                    // the row no longer uses it, so each row keeps the number it
                                    // started with and the next row gets the next one.
                                    index++;

                                    cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL2", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL2", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL2_STR", cell, "str");
                                    XmlHelper.WriteNodeValue(cell, info.PSYS);
                                    row.AppendChild(cell);

                                    cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL3", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL3", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL3_STR", cell, "str");
                                    // The third column depends on PSYS. The three known options
                                    // build multi-line text from fixed labels and values looked up
                                    // by key. Any other PSYS value writes the row's own PSBZ text.
                                    if (info.PSYS == "PSYS_OPTION_A")
                                    {
                                        // GetInfoValue returns null for a key with no entry, and
                                        // the concatenation below shows null as nothing, so only
                                        // the label remains on that line.
                                        string valueA1 = GetInfoValue("PE_A_KEY_1");
                                        string valueA2 = GetInfoValue("PE_A_KEY_2");
                                        string valueA3 = GetInfoValue("PE_A_KEY_3");
                                        string valueA4 = GetInfoValue("PE_A_KEY_4");
                                        XmlHelper.WriteNodeValue(cell, "PE_A_TITLE" + System.Environment.NewLine + "PE_A_LABEL_1" + valueA1 + System.Environment.NewLine + "PE_A_LABEL_2" + valueA2 + System.Environment.NewLine + "PE_A_LABEL_3" + valueA3 + System.Environment.NewLine + "PE_A_LABEL_4" + valueA4);
                                    }
                                    else if (info.PSYS == "PSYS_OPTION_B")
                                    {
                                        string valueB1 = GetInfoValue("PE_B_KEY_1");
                                        XmlHelper.WriteNodeValue(cell, "PE_B_TITLE" + System.Environment.NewLine + valueB1);
                                    }
                                    else if (info.PSYS == "PSYS_OPTION_C")
                                    {
                                        string valueC1 = GetInfoValue("PE_C_KEY_1");
                                        string valueC2 = GetInfoValue("PE_C_KEY_2");
                                        string valueC3 = GetInfoValue("PE_C_KEY_3");
                                        string valueC4 = GetInfoValue("PE_C_KEY_4");
                                        XmlHelper.WriteNodeValue(cell, "PE_C_TITLE" + System.Environment.NewLine + "PE_C_LABEL_1" + valueC1 + "PE_C_LABEL_1_END" + System.Environment.NewLine + "PE_C_LABEL_2" + valueC2 + System.Environment.NewLine + "PE_C_LABEL_3" + valueC3 + System.Environment.NewLine + "PE_C_LABEL_4" + valueC4);
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(cell, info.PSBZ);
                                    }
                                    row.AppendChild(cell);

                                    cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL4", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL4", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_CODE_STR", cell, "str");
                                    // The fourth column carries the row's FileNodeNew code
                                    // unchanged.
                                    XmlHelper.WriteNodeValue(cell, info.FileNodeNew);
                                    row.AppendChild(cell);
                                    nodePrimary.AppendChild(row);
                                }
                            }
                        }
                    }

                    if (nodePrimaryFb != null)
                    {
                        nodePrimaryFb.InnerXml = string.Empty;
                        if (SFFB)
                        {
                            nodePrimaryFb.InnerXml = string.Empty;
                            // Rows for this table come from the config, not from the project. If
                            // CONFIG_GROUP is absent, Element returns null and the chained
                            // Elements call throws, so the catch below returns false. Only
                            // CONFIG_NODE elements whose CONFIG_ATTR equals CONFIG_VALUE are kept.
                            var configItems = xElementConfig.Element("CONFIG_GROUP").Elements("CONFIG_NODE").Where(e => XmlHelper.GetXmlAttributeValue(e, "CONFIG_ATTR") == "CONFIG_VALUE");
                            // Count() runs the filter once here, and the foreach runs it again.
                            if (configItems.Count() != 0)
                            {
                                int index = 1;
                                // Elements on a sequence collects the CONFIG_ITEM children of
                                // every matching CONFIG_NODE in document order. Numbering
                                // therefore runs on across nodes, e.g. two nodes with 3 and 2
                                // items give rows 1 to 5.
                                foreach (XElement configItem in configItems.Elements("CONFIG_ITEM"))
                                {
                                    XmlNode row = xmlDoc.CreateElement("PS_ROW");
                                    XmlHelper.WriteAttribute(xmlDoc, index.ToString(), row, "PS_INDEX");
                                    XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), row, "PS_NO");

                                    XmlNode cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL1", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionNameFb + "_PS_COL1", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL1_STR", cell, "str");
                                    // Each cell's text is read from an attribute of the config
                                    // item: ATTR_TITLE, ATTR_PSYS, ATTR_PSBZ or ATTR_NODE.
                                    XmlHelper.WriteNodeValue(cell, XmlHelper.GetXmlAttributeValue(configItem, "ATTR_TITLE"));
                                    row.AppendChild(cell);
                                    index++;

                                    cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL2", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionNameFb + "_PS_COL2", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL2_STR", cell, "str");
                                    XmlHelper.WriteNodeValue(cell, XmlHelper.GetXmlAttributeValue(configItem, "ATTR_PSYS"));
                                    row.AppendChild(cell);

                                    cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL3", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionNameFb + "_PS_COL3", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL3_STR", cell, "str");
                                    // This table adds a fourth option, D, that the project-based
                                    // table above does not have. Otherwise the third column
                                    // matches that table, with ATTR_PSBZ as the fallback text.
                                    if (XmlHelper.GetXmlAttributeValue(configItem, "ATTR_PSYS") == "PSYS_OPTION_A")
                                    {
                                        string valueA1 = GetInfoValue("PE_A_KEY_1");
                                        string valueA2 = GetInfoValue("PE_A_KEY_2");
                                        string valueA3 = GetInfoValue("PE_A_KEY_3");
                                        string valueA4 = GetInfoValue("PE_A_KEY_4");
                                        XmlHelper.WriteNodeValue(cell, "PE_A_TITLE" + System.Environment.NewLine + "PE_A_LABEL_1" + valueA1 + System.Environment.NewLine + "PE_A_LABEL_2" + valueA2 + System.Environment.NewLine + "PE_A_LABEL_3" + valueA3 + System.Environment.NewLine + "PE_A_LABEL_4" + valueA4);
                                    }
                                    else if (XmlHelper.GetXmlAttributeValue(configItem, "ATTR_PSYS") == "PSYS_OPTION_B")
                                    {
                                        string valueB1 = GetInfoValue("PE_B_KEY_1");
                                        XmlHelper.WriteNodeValue(cell, "PE_B_TITLE" + System.Environment.NewLine + valueB1);
                                    }
                                    else if (XmlHelper.GetXmlAttributeValue(configItem, "ATTR_PSYS") == "PSYS_OPTION_C")
                                    {
                                        string valueC1 = GetInfoValue("PE_C_KEY_1");
                                        string valueC2 = GetInfoValue("PE_C_KEY_2");
                                        string valueC3 = GetInfoValue("PE_C_KEY_3");
                                        string valueC4 = GetInfoValue("PE_C_KEY_4");
                                        XmlHelper.WriteNodeValue(cell, "PE_C_TITLE" + System.Environment.NewLine + "PE_C_LABEL_1" + valueC1 + "PE_C_LABEL_1_END" + System.Environment.NewLine + "PE_C_LABEL_2" + valueC2 + System.Environment.NewLine + "PE_C_LABEL_3" + valueC3 + System.Environment.NewLine + "PE_C_LABEL_4" + valueC4);
                                    }
                                    else if (XmlHelper.GetXmlAttributeValue(configItem, "ATTR_PSYS") == "PSYS_OPTION_D")
                                    {
                                        string valueD1 = GetInfoValue("PE_D_KEY_1");
                                        XmlHelper.WriteNodeValue(cell, "PE_D_TITLE" + System.Environment.NewLine + valueD1 + System.Environment.NewLine + "PE_D_END");
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(cell, XmlHelper.GetXmlAttributeValue(configItem, "ATTR_PSBZ"));
                                    }
                                    row.AppendChild(cell);

                                    cell = xmlDoc.CreateElement("x");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_COL4", cell, "s");
                                    XmlHelper.WriteAttribute(xmlDoc, sectionNameFb + "_PS_COL4", cell, "t");
                                    XmlHelper.WriteAttribute(xmlDoc, "PS_CODE_STR", cell, "str");
                                    XmlHelper.WriteNodeValue(cell, XmlHelper.GetXmlAttributeValue(configItem, "ATTR_NODE"));
                                    row.AppendChild(cell);
                                    nodePrimaryFb.AppendChild(row);
                                }
                            }
                        }
                    }

                    sectionName = "TECH_REVIEW";
                    var nodeTech = xmlDoc.SelectSingleNode("XPATH_PREFIX" + sectionName + "XPATH_SUFFIX");
                    // Each flag is true when any project entry names that data source. Together
                    // they decide which of the paired articles below are written.
                    bool hasSourceA = currentProjectInfo.ProjectInfoList.Any(c => c.DataSource == "DATA_SOURCE_A");
                    bool hasSourceB = currentProjectInfo.ProjectInfoList.Any(c => c.DataSource == "DATA_SOURCE_B");
                    if (nodeTech != null)
                    {
                        // Cleared unconditionally, so a null or empty TechArticlesList leaves an
                        // empty table.
                        nodeTech.InnerXml = string.Empty;
                        if (currentProjectInfo.TechArticlesList != null && currentProjectInfo.TechArticlesList.Count > 0)
                        {
                            int index = 1;
                            foreach (TechReviewArticles article in currentProjectInfo.TechArticlesList)
                            {
                                // These four checks keep one article of each pair. TECH_FIELD_11
                                // is kept only with source A and TECH_FIELD_12 only without it.
                                // TECH_FIELD_3 is kept only with source B and TECH_FIELD_4 only
                                // without it.
                                if (!hasSourceA && article.FieldCode == "TECH_FIELD_11")
                                {
                                    continue;
                                }
                                if (hasSourceA && article.FieldCode == "TECH_FIELD_12")
                                {
                                    continue;
                                }
                                if (!hasSourceB && article.FieldCode == "TECH_FIELD_3")
                                {
                                    continue;
                                }
                                if (hasSourceB && article.FieldCode == "TECH_FIELD_4")
                                {
                                    continue;
                                }
                                // This changes the article object held in TechArticlesList itself.
                                // The replaced PfbzName and PSYS therefore stay on that object
                                // after this call returns.
                                if (SFFB && hasSourceB && article.FieldCode == "TECH_FIELD_3")
                                {
                                    article.PfbzName = "TECH_FB_NAME_1" + System.Environment.NewLine + "TECH_FB_NAME_2";
                                    article.PSYS = "TECH_FB_PSYS";
                                }

                                XmlNode row = xmlDoc.CreateElement("PS_ROW");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), row, "PS_INDEX");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), row, "PS_NO");
                                // The counter advances only for articles that pass the filters, so
                                // skipped articles leave no gap. For example, with five articles
                                // and the second skipped, the rows are numbered 1 to 4.
                                index++;

                                XmlNode cell = xmlDoc.CreateElement("x");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_COL1", cell, "s");
                                XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL1", cell, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_TITLE_STR", cell, "str");
                                XmlHelper.WriteNodeValue(cell, ((ReviewArticles)article).Title);
                                row.AppendChild(cell);

                                cell = xmlDoc.CreateElement("x");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_COL2", cell, "s");
                                XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL2", cell, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_COL3_STR", cell, "str");
                                // For the listed field codes, PfbzName is used as a format string
                                // filled with values looked up by key. Null values format as
                                // empty. A placeholder index beyond the arguments supplied throws
                                // FormatException, which ends in the catch. Other codes write
                                // PfbzName as it is.
                                switch (article.FieldCode)
                                {
                                    case "TECH_FIELD_5":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PfbzName, GetInfoValue("PFBZ_F5_KEY_1"), GetInfoValue("PFBZ_F5_KEY_2"), GetInfoValue("PFBZ_F5_KEY_3")));
                                        break;
                                    case "TECH_FIELD_6":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PfbzName, GetInfoValue("PFBZ_F6_KEY_1")));
                                        break;
                                    case "TECH_FIELD_7":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PfbzName, GetInfoValue("PFBZ_F7_KEY_1"), GetInfoValue("PFBZ_F7_KEY_2"), GetInfoValue("PFBZ_F7_KEY_3"), GetInfoValue("PFBZ_F7_KEY_4")));
                                        break;
                                    default:
                                        XmlHelper.WriteNodeValue(cell, article.PfbzName);
                                        break;
                                }
                                row.AppendChild(cell);

                                cell = xmlDoc.CreateElement("x");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_COL3", cell, "s");
                                XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL3", cell, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_CONTENT_STR", cell, "str");
                                // The same format-and-fill approach for the PSYS column. The
                                // number of looked-up values, from one to ten, must cover the
                                // placeholders in each code's PSYS text.
                                switch (article.FieldCode)
                                {
                                    case "TECH_FIELD_8":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F8_KEY_1"), GetInfoValue("PSYS_F8_KEY_2"), GetInfoValue("PSYS_F8_KEY_3"), GetInfoValue("PSYS_F8_KEY_4")));
                                        break;
                                    case "TECH_FIELD_6":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F6_KEY_1"), GetInfoValue("PSYS_F6_KEY_2"), GetInfoValue("PSYS_F6_KEY_3")));
                                        break;
                                    case "TECH_FIELD_5":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F5_KEY_1"), GetInfoValue("PSYS_F5_KEY_2"), GetInfoValue("PSYS_F5_KEY_3"), GetInfoValue("PSYS_F5_KEY_4"), GetInfoValue("PSYS_F5_KEY_5"), GetInfoValue("PSYS_F5_KEY_6"), GetInfoValue("PSYS_F5_KEY_7"), GetInfoValue("PSYS_F5_KEY_8"), GetInfoValue("PSYS_F5_KEY_9"), GetInfoValue("PSYS_F5_KEY_10")));
                                        break;
                                    case "TECH_FIELD_7":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F7_KEY_1"), GetInfoValue("PSYS_F7_KEY_2"), GetInfoValue("PSYS_F7_KEY_3"), GetInfoValue("PSYS_F7_KEY_4"), GetInfoValue("PSYS_F7_KEY_5"), GetInfoValue("PSYS_F7_KEY_6"), GetInfoValue("PSYS_F7_KEY_7"), GetInfoValue("PSYS_F7_KEY_8"), GetInfoValue("PSYS_F7_KEY_9"), GetInfoValue("PSYS_F7_KEY_10")));
                                        break;
                                    case "TECH_FIELD_9":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F9_KEY_1"), GetInfoValue("PSYS_F9_KEY_2"), GetInfoValue("PSYS_F9_KEY_3"), GetInfoValue("PSYS_F9_KEY_4"), GetInfoValue("PSYS_F9_KEY_5"), GetInfoValue("PSYS_F9_KEY_6"), GetInfoValue("PSYS_F9_KEY_7"), GetInfoValue("PSYS_F9_KEY_8"), GetInfoValue("PSYS_F9_KEY_9")));
                                        break;
                                    case "TECH_FIELD_10":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F10_KEY_1"), GetInfoValue("PSYS_F10_KEY_2"), GetInfoValue("PSYS_F10_KEY_3")));
                                        break;
                                    case "TECH_FIELD_1":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F1_KEY_1"), GetInfoValue("PSYS_F1_KEY_2"), GetInfoValue("PSYS_F1_KEY_3")));
                                        break;
                                    case "TECH_FIELD_2":
                                        XmlHelper.WriteNodeValue(cell, string.Format(article.PSYS, GetInfoValue("PSYS_F2_KEY_1")));
                                        break;
                                    default:
                                        XmlHelper.WriteNodeValue(cell, article.PSYS);
                                        break;
                                }
                                row.AppendChild(cell);

                                cell = xmlDoc.CreateElement("x");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_COL4", cell, "s");
                                XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL4", cell, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_MAX_STR", cell, "str");
                                // The fourth and fifth columns carry the article's maximum and
                                // minimum scores as given.
                                XmlHelper.WriteNodeValue(cell, article.PsysMaxScore);
                                row.AppendChild(cell);

                                cell = xmlDoc.CreateElement("x");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_COL5", cell, "s");
                                XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL5", cell, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_MIN_STR", cell, "str");
                                XmlHelper.WriteNodeValue(cell, article.PsysMinScore);
                                row.AppendChild(cell);

                                cell = xmlDoc.CreateElement("x");
                                // The last cell carries the article's FileNodeNew code.
                                XmlHelper.WriteAttribute(xmlDoc, "ggxh", cell, "s");
                                XmlHelper.WriteAttribute(xmlDoc, sectionName + "_PS_COL6", cell, "t");
                                XmlHelper.WriteAttribute(xmlDoc, "PS_CODE_STR", cell, "str");
                                XmlHelper.WriteNodeValue(cell, article.FileNodeNew);
                                row.AppendChild(cell);
                                nodeTech.AppendChild(row);
                            }
                        }
                    }

                    #endregion


                    // Overwrites the file that was loaded. Nothing is written to disk before this
                    // point, so a failure above leaves the file unchanged.
                    xmlDoc.Save(destPath);

                    // Runs after the save. If it throws, the edited file is already on disk while
                    // the method still returns false with the exception message.
                    UpdateLogoFile(currentProjectInfo, templateXmlPath);

                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception, including its stack, while errorMsg gets only the
                // message text.
                LogHelper.WriteLog("施工总承包评标文件生成异常：" + ex);
                errorMsg = ex.Message;
                return false;
            }
            return result;

            // Returns the InfoValue of the first entry whose FileNodeNew matches, so later
            // duplicates are ignored. It returns null when no entry matches. It reads
            // currentProjectInfo captured from the enclosing method.
            string GetInfoValue(string fileNodeNew)
            {
                return currentProjectInfo.ProjectInfoList.Where(c => c.FileNodeNew == fileNodeNew).Select(c => c.InfoValue).FirstOrDefault();
            }
        }
    }
}
