/*
 * Fills in a bid XML file that already exists at destPath and saves it back to the same path. The
 * steps run in order on one XmlDocument. First it stamps the root element with the entry
 * assembly's company name, hardware identifiers and a timestamp. Next it writes the project info
 * and the tables through CheckAndGenerateUtil. Then it copies the price totals and the contract
 * period into fixed nodes, appends computed children to each tax-rate summary row (for versions
 * that pass the "5.0" check), and rebuilds the attachment list. Any exception stops the run and
 * returns false with the message in errorMsg.
 */
using LiteDB;
using Newtonsoft.Json;
using System;
using System.Linq;
using FileVerification.IDataService;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Model;
using FileVerification.Common;
using System.IO;
using FileVerification.EnvironmentUtil;
using System.Windows;
using System.Security.Cryptography;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.Welvovio
{
    public partial class DataGenerateService_Welvovio : IDataGenerateService
    {
        private static object _lock_LoadProject = new object();
        /// <summary>
        /// Returns true only when every step, including the final Save, finishes without throwing.
        /// The project's ProjectInfoList may be changed as a side effect, and that list is also
        /// passed to CheckAndGenerateUtil.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig,
            ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null,
            BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false unless execution reaches the line just after xmlDoc.Save.
            var success = false;
            errorMsg = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(destPath);
                XmlElement rootElement = xmlDoc.DocumentElement;
                string projCode = "";
                // The ProjectCode attribute is optional, so projCode stays empty when the config
                // element lacks it.
                if (xElementConfig.Attribute(CheckAndGenerateUtil.ProjectCode) != null) projCode = xElementConfig.Attribute(CheckAndGenerateUtil.ProjectCode).Value;
                string companyName = "";
                // GetEntryAssembly can return null, for example when the process was not started
                // from a managed executable; ChangJiaBianMa is then written as an empty string.
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    object[] objs = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (objs != null && objs.Length > 0)
                        companyName = ((AssemblyCompanyAttribute)objs[0]).Company;
                }
                rootElement.SetAttribute("ChangJiaBianMa", companyName);
                // Each hardware string goes through XmlHelper.FormartXmlSpecString before it
                // becomes an attribute value.
                rootElement.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                rootElement.SetAttribute("MAC", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                rootElement.SetAttribute("YingPanXuLie", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                // Local time as 14 digits, year down to second, with no separators.
                rootElement.SetAttribute("ShenChengShiJian", DateTime.Now.ToString("yyyyMMddHHmmss"));

                #region 链接保密投标文件

                // This is an exact decimal comparison, so only a version that parses to 5.3 takes
                // this branch.
                if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) == (decimal)5.3)
                {
                    // Directory.GetFiles throws if the subfolder is missing, which sends control
                    // to the catch. If the folder exists but the file does not, FirstOrDefault
                    // gives null and File.Exists(null) returns false, so SaveValue is simply not
                    // set.
                    var path = Directory.GetFiles(System.IO.Path.Combine(currentProjectInfo.BaseDir, "招标项目专业建模指标信息"), "投标人名称及保密投标文件.xml").FirstOrDefault();
                    if (File.Exists(path))
                    {
                        var content = XmlHelper.GetXmlAttributeValue(XDocument.Load(path).XPathSelectElement("GJSZBDJ2020/DYJSGS2014/TDQD_DZBGJRBB/Children"), "SaveValue");
                        rootElement.SetAttribute("SaveValue", content);
                    }
                }

                #endregion

                #region 是否接受联合体投标
                // This runs before GenerateProjectInfoList so that the blanked value is the one
                // written into the document.
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    var baseInfo = new ProjectNumberInfo { Name = "是否接受联合体投标" };
                    var valid = validInfoList.FirstOrDefault(v => v.Name == baseInfo.Name);
                    // The lookup goes from the entry's name in validInfoList to its Id, then to
                    // the matching project entry. The project list then ends up with exactly one
                    // entry for that Id, with its value cleared, whether or not one already
                    // existed.
                    var info = currentProjectInfo.ProjectInfoList.Where(d => d.Id == valid.Id).FirstOrDefault();
                    if (info == null)
                    {
                        baseInfo.Id = valid.Id;
                        baseInfo.Value = "";
                        currentProjectInfo.ProjectInfoList.Add(baseInfo);
                    }
                    else
                    {
                        info.Value = "";
                    }
                }
                #endregion

                #region 生成工程的基本信息与工程量及专家评分表

                //加入工程的基本信息
                CheckAndGenerateUtil.GenerateProjectInfoList(xmlDoc, currentProjectInfo.ProjectInfoList, validInfoList);

                //加入工程的工程量清单及专家评审打分表、暂估价材料 
                CheckAndGenerateUtil.GenerateProjectTables(xmlDoc, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                #endregion

                #region 电子采购，将工程量清单金额生成在基本信息中的对应位置

                // Only the first table in ProjectTableList whose name contains any of the three
                // substrings is used, so list order decides which table wins.
                var projectTable = currentProjectInfo.ProjectTableList.FirstOrDefault(t => t.Name.Contains("子目清单及费率清单") || t.Name.Contains("工程量清单报价对比表") || t.Name.Contains("单位工程分部分项工程和单价措施项目清单与计价表"));


                if (projectTable != null && projectTable.TabRows != null && projectTable.TabRows.Count > 0)
                {
                    var projectRow = projectTable.TabRows.FirstOrDefault(v => v.TabRows.Values.Any(c => c.NodeValidateName == "分部分项工程和单价措施项目"));

                    // Example: a table without a row carrying a cell validated as 分部分项工程和单价措施项目
                    // falls back to TabRows[0].
                    if (projectRow == null)//对于只有清单项目选择的工程量清单，只取第一个表即可
                    {
                        projectRow = projectTable.TabRows[0];
                    }

                    // TabRows is keyed by cell name. A missing key, or a missing target node,
                    // throws and makes the whole method return false.
                    var bidPrice1 = projectRow.TabRows["tb_bidPrice1"].Value;
                    var nodePath1 = xmlDoc.SelectSingleNode("投标文件/分部分项工程和单价措施项目清单与计价表/分部分项工程和单价措施项目费用/合价小写");
                    nodePath1.InnerText = bidPrice1;

                    var bidPrice2 = projectRow.TabRows["tb_bidPrice2"].Value;
                    var nodePath2 = xmlDoc.SelectSingleNode("投标文件/分部分项工程和单价措施项目清单与计价表/措施项目费用/合价小写");
                    nodePath2.InnerText = bidPrice2;

                    var bidPrice3 = projectRow.TabRows["tb_bidPrice3"].Value;
                    var nodePath3 = xmlDoc.SelectSingleNode("投标文件/分部分项工程和单价措施项目清单与计价表/其他项目费用/合价小写");
                    nodePath3.InnerText = bidPrice3;

                    // This cell is matched by its NodeValidateName rather than by a key.
                    var contract = projectRow.TabRows.FirstOrDefault(v => v.Value.NodeValidateName == "合同工期").Value;
                    var nodePath4 = xmlDoc.SelectSingleNode("投标文件/分部分项工程和单价措施项目清单与计价表/合同工期");
                    nodePath4.InnerText = contract.Value;

                    var bidPriceSum = projectRow.TabRows["tb_bidPriceSum"].Value;
                    var nodePath5 = xmlDoc.SelectSingleNode("投标文件/分部分项工程和单价措施项目清单与计价表/投标总价/合价小写");
                    nodePath5.InnerText = bidPriceSum;
                }

                #endregion

                // True when ProjectInfoList holds an entry whose Id equals the Id of the
                // validInfoList entry with Id ModelConstant.PJT_04_XXX_00001. It decides whether
                // the TenderCompany child gets text or an empty value.
                var flag = currentProjectInfo.ProjectInfoList
                    .Any(d => d.Id == validInfoList.FirstOrDefault(v => v.Id == ModelConstant.PJT_04_XXX_00001).Id);
                if (FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "5.0", false))
                {
                    #region 5.0及以上的工程量清单分税率大类汇总
                    // When the generated document has no such node, the whole tax-rate step is
                    // skipped.
                    var TaxRateSummaryNode = xmlDoc.SelectSingleNode("投标文件/工程信息/税率信息报价汇总");
                    if (TaxRateSummaryNode != null)
                    {
                        var path = Directory.GetFiles(System.IO.Path.Combine(currentProjectInfo.BaseDir, "招标项目专业建模指标信息"), "投标文件.xml").FirstOrDefault();
                        if (!string.IsNullOrEmpty(path) && File.Exists(path))
                        {
                            var bidderFileDoc = new XmlDocument();
                            bidderFileDoc.Load(path);
                            // The source file must contain the same summary node; otherwise
                            // SelectSingleNode returns null, the call throws, and the catch
                            // reports failure.
                            var sourceNodes = bidderFileDoc.SelectSingleNode("投标文件/工程信息/税率信息报价汇总").SelectNodes("Children").Cast<XmlNode>().ToList();
                            // The list is taken once, before any children are appended, so nodes
                            // added in the loop are not visited again.
                            var destNodes = TaxRateSummaryNode.SelectNodes("Children").Cast<XmlNode>().ToList();
                            foreach (XmlNode destNode in destNodes)
                            {
                                // A row lacking either child gets null here, and the source match
                                // then also accepts source rows lacking that child.
                                var destNode_bjbh = destNode.SelectSingleNode("标价编号")?.InnerText;
                                var destNode_bdmc = destNode.SelectSingleNode("标段名称")?.InnerText;
                                var newNode = xmlDoc.CreateElement("Children");
                                XmlHelper.WriteAttribute(xmlDoc, "TenderCompany", newNode, "guid");
                                XmlHelper.WriteAttribute(xmlDoc, "bljq__bjbhAndbmdc", newNode, "NodeName");
                                XmlHelper.WriteAttribute(xmlDoc, "RicherText", newNode, "type");
                                if (flag)
                                {
                                    // The result is the first matching source row's values joined
                                    // as "标价编号_标段名称", or null when no source row matches both
                                    // values.
                                    var source = sourceNodes
                                        .Where(x => x.SelectSingleNode("标价编号")?.InnerText == destNode_bjbh
                                                    && x.SelectSingleNode("标段名称")?.InnerText == destNode_bdmc)
                                        .Select(x => x.SelectSingleNode("标价编号")?.InnerText + "_" + x.SelectSingleNode("标段名称")?.InnerText)
                                        .FirstOrDefault();
                                    XmlHelper.WriteNodeValue(newNode, source);
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(newNode, "");
                                }
                                destNode.AppendChild(newNode);

                                newNode = xmlDoc.CreateElement("Children");
                                XmlHelper.WriteAttribute(xmlDoc, "SummaryValue", newNode, "guid");
                                XmlHelper.WriteAttribute(xmlDoc, "bljq__jcz", newNode, "NodeName");
                                XmlHelper.WriteAttribute(xmlDoc, "RicherText", newNode, "type");
                                // Rows are grouped by 标价编号 only, ignoring 标段名称, so every row with
                                // the same number receives the same total.
                                var sourceNodeList = destNodes
                                    .Where(x => x.SelectSingleNode("标价编号")?.InnerText == destNode_bjbh);
                                // Sums sixteen cost columns over all rows in the group. Example:
                                // rows A and B share a number, with 人工(元) values 100 and 50 and
                                // all other columns empty. Assuming empty text converts to zero,
                                // both rows get 150.
                                decimal sum = sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("建筑材料造价(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("市场材料造价(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("人工造价(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("机械造价(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("建筑材料(元)")?.InnerText, 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("市场材料(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("人工(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("机械台班(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("安全文明施工费(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("文明施工和环境保护费(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("安全防护、文明施工费(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("安全防护措施费(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("其他项目金额(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("规费(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("税金(元)")?.InnerText , 0, true))
                                    + sourceNodeList.Sum(x => FormatHelper.ToDecimal(x.SelectSingleNode("清单合价(元)")?.InnerText , 0, true));
                                // A total of exactly zero is written as an empty string rather
                                // than "0".
                                XmlHelper.WriteNodeValue(newNode, sum == decimal.Zero ? "" : sum.ToString());
                                destNode.AppendChild(newNode);
                            }
                        }
                    }
                    #endregion
                }

                #region 附件

                var pNode = xmlDoc.SelectSingleNode("投标文件/附件");
                if (pNode != null)
                {
                    // Clearing the node first keeps a regenerated file from gaining duplicate
                    // attachment entries.
                    pNode.InnerXml = string.Empty;

                    if (currentProjectInfo.AttachmentFileInfoList != null
                        && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int index = 1;
                        // Excluded attachments do not consume a number, so included ones are
                        // numbered 1, 2, 3 and so on without gaps.
                        foreach (var attachment in currentProjectInfo.AttachmentFileInfoList.Where(a => a.IsInclude))
                        {
                            var childNode = xmlDoc.CreateElement("Children");
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString(), childNode, "guid");
                            // PadLeft only widens: 7 becomes "007" and 1000 stays "1000".
                            XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), childNode, "NodeName");

                            var pathNode = xmlDoc.CreateElement("Children");
                            XmlHelper.WriteAttribute(xmlDoc, "XuHao", pathNode, "guid");
                            XmlHelper.WriteAttribute(xmlDoc, "FieldValidate.YongHuXuHao", pathNode, "NodeName");
                            XmlHelper.WriteAttribute(xmlDoc, "RicherText", pathNode, "type");
                            XmlHelper.WriteNodeValue(pathNode, index.ToString());
                            childNode.AppendChild(pathNode);

                            // The increment sits after the number has been written into this
                            // child's guid, NodeName and XuHao, so the next attachment gets the
                            // next number.
                            index++;

                            pathNode = xmlDoc.CreateElement("Children");
                            XmlHelper.WriteAttribute(xmlDoc, "MingCheng", pathNode, "guid");
                            XmlHelper.WriteAttribute(xmlDoc, "OnlyTextValidate.FuJianMingCheng", pathNode, "NodeName");
                            XmlHelper.WriteAttribute(xmlDoc, "RicherText", pathNode, "type");
                            XmlHelper.WriteNodeValue(pathNode, attachment.FileName);
                            childNode.AppendChild(pathNode);

                            pathNode = xmlDoc.CreateElement("Children");
                            XmlHelper.WriteAttribute(xmlDoc, "LuJing", pathNode, "guid");
                            XmlHelper.WriteAttribute(xmlDoc, "Node.FuJianLuJing", pathNode, "NodeName");
                            XmlHelper.WriteAttribute(xmlDoc, "RicherText", pathNode, "type");
                            // The path child is always written with an empty value, whatever the
                            // attachment holds.
                            XmlHelper.WriteNodeValue(pathNode, "");
                            childNode.AppendChild(pathNode);

                            pNode.AppendChild(childNode);
                        }
                    }
                }

                #endregion

                // Saving is the last step, so an exception thrown before it leaves the file at
                // destPath as it was loaded.
                xmlDoc.Save(destPath);
                success = true;
            }
            catch (Exception ex)
            {
                // Only the message goes back to the caller, while the full exception, including
                // its stack trace, is written to the log.
                errorMsg = ex.Message;
                LogHelper.WriteLog("【GenerateTenderFileFull】出现异常：" + ex);
                return false;
            }
            return success;
        }


    }
}
