/*
 * Fills in and rewrites, in place, the XML bid file already stored at destPath. It loads the
 * document and stamps the root with the entry assembly's company, machine hardware strings and the
 * current time. For update version 4.6 or later it also copies secCode from an earlier 投标文件_ XML
 * in the project's BaseDir. It then lets CheckAndGenerateUtil write the project info list and the
 * tables, rebuilds the Selects block from fixed ProjectInfoList ids, and pushes the reviewResult
 * value into every reviewResult and secondReviewResult node before saving back to the same path.
 * The work runs under one static lock, and any exception is logged and turned into false plus
 * errorMsg.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.DataService.Areas.RalvaDexNormalZgys
{
    public partial class DataGenerateService_RalvaDexNormalZgys : IDataGenerateService
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance of this partial class; it
        /// serialises the whole load, edit and save sequence, so two concurrent calls never
        /// interleave their reads and writes of the bid files.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// 生成备案文件
        /// </summary>
        /// <param name="currentProjectInfo">当前项目信息</param>
        /// <param name="destPath">文件路径</param>
        /// <param name="validInfoList">修改信息列表</param>
        /// <param name="validTableList">修改的表格列表</param>
        /// <param name="templateXmlPath">模板文件路径</param>
        public bool GenerateFileBid(
            out string errorMsg, 
            BidderFileInfo currentProjectInfo, 
            string destPath, 
            XElement xElementConfig, 
            ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ThreadSafeObservableCollection<TableValidate> validTableList = null,
            BunchInfo bunchInfo = null,
            ThreadSafeObservableCollection<SelectInfo> SelectList=null,
            string templateXmlPath = ""
            )
        {
            // Stays false unless the save at the end completes; the early return for a document
            // with no root element therefore reports failure with an empty errorMsg and writes
            // nothing.
            bool result = false;
            errorMsg = "";

            XmlDocument file_xmlDoc;
            XmlElement file_root;

            try
            {
                // The lock statement releases the monitor on every exit path, including the early
                // return and any exception, so one failing call does not block the next one.
                lock (locker)
                {
                    file_xmlDoc = new XmlDocument();
                    // Loads the existing file rather than creating a new one, so destPath must
                    // already hold well-formed XML; a missing or malformed file throws and ends in
                    // the catch with errorMsg set.
                    file_xmlDoc.Load(destPath);
                    file_root = file_xmlDoc.DocumentElement;

                    //如果是空表则不生成一点信息
                    if (file_root == null)
                        return result;

                    var api_token = string.Empty;
                    if (xElementConfig.Attribute("api_token") != null)
                    {
                        api_token = xElementConfig.Attribute("api_token").Value;
                    }

                    var api_url = string.Empty;
                    if (xElementConfig.Attribute("api_url") != null)
                    {
                        api_url = xElementConfig.Attribute("api_url").Value;
                    }

                    var clientVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();       //工具版本

                    //获取软件的公司信息
                    var bundlerId = "";
                    // The company attribute of the entry assembly becomes bundlerId; if there is
                    // no entry assembly or it carries no AssemblyCompanyAttribute, bundlerId stays
                    // empty and an empty attribute is still written below.
                    var entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly != null)
                    {
                        object[] attributes = entryAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (attributes.Length > 0)
                        {
                            bundlerId = ((AssemblyCompanyAttribute)attributes[0]).Company;
                        }
                    }

                    // SetAttribute overwrites any value already on the root, so running the method
                    // again on the same file refreshes these stamps instead of adding duplicates.
                    file_root.SetAttribute("bundlerId", bundlerId);            //程序捆绑
                    // Hardware strings come from HardwareHelper and pass through
                    // XmlHelper.FormartXmlSpecString before storing, so that helper's handling of
                    // special characters applies alike to cpu_id, mac_addr and disk_info.
                    file_root.SetAttribute("cpu_id", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    file_root.SetAttribute("mac_addr", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    file_root.SetAttribute("disk_info", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Local time in 24-hour yyyy-MM-dd HH:mm:ss form with no time zone, taken once
                    // per call.
                    file_root.SetAttribute("turbidoTTLe", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    //版本不低于4.6时，为file_xmlDoc添加上投标文件的hash值
                    if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 4.6M)
                    {
                        // The older file is looked up in BaseDir by project code, e.g. ProjectCode
                        // ABC gives 投标文件_ABC.xml; when CurrentUpdateVersion converts to less than
                        // 4.6, this block is skipped and secCode keeps whatever the loaded file
                        // had.
                        string xml_old = System.IO.Path.Combine(currentProjectInfo.BaseDir, $"投标文件_{currentProjectInfo.ProjectCode}.xml");
                        // When that file is absent the step is skipped silently and secCode is
                        // neither set nor cleared on the root.
                        if (File.Exists(xml_old))
                        {
                            var oldBgXmlDoc = XDocument.Load(xml_old);
                            // XPathSelectElement returns the first hashvalue element in document
                            // order found anywhere under a dtatew element; its secCode attribute
                            // is read through XmlHelper.GetXmlAttributeValue, and what comes back
                            // when no such element exists depends on that helper.
                            var hash_value = XmlHelper.GetXmlAttributeValue(oldBgXmlDoc.XPathSelectElement("//dtatew//hashvalue"), "secCode");
                            //为当前文件添加hash值
                            file_root.SetAttribute("secCode", hash_value);
                        }
                    }

                    //生成投标信息数据
                    CheckAndGenerateUtil.GenerateProjectInfoList(file_xmlDoc, currentProjectInfo.ProjectInfoList, validInfoList);

                    //生成xml表格数据
                    CheckAndGenerateUtil.GenerateProjectTables(file_xmlDoc, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                    #region 其他

                    //筛选结果
                    var selectsNode = file_xmlDoc.SelectSingleNode("//Selects");
                    // Selects is only rebuilt when the loaded document already contains such a
                    // node; the first match anywhere in the document is used, and without one the
                    // whole block is skipped.
                    if (selectsNode != null)
                    {
                        // Clearing first means repeated runs on the same file leave a single
                        // select_result under Selects, not one per run.
                        selectsNode.InnerXml = string.Empty;    //先清除原数据

                        // Index numbering: select_result gets 1, first_path_method is reset to 1,
                        // the ten first_path_method_result elements get 2 to 11, and
                        // first_path_project_date gets 12; any element inserted between them needs
                        // its own index++ to keep that sequence.
                        int index = 1;
                        XmlNode select_result_firstPath_node = file_xmlDoc.CreateElement("select_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), select_result_firstPath_node, "index");                 //添加index属性
                        // Only select_result takes its guid from CheckAndGenerateUtil.GetJGCode,
                        // called here with index 1; the child elements carry fixed guid and
                        // streamT strings instead.
                        var guid_first = CheckAndGenerateUtil.GetJGCode(index);
                        XmlHelper.WriteAttribute(file_xmlDoc, guid_first, select_result_firstPath_node, "guid");       //添加guid属性

                        XmlNode first_path_method = file_xmlDoc.CreateElement("first_path_method");
                        // Each value is the Val of the first ProjectInfoList entry with the
                        // matching Id, or null when there is none; what is written for null is
                        // decided by XmlHelper.WriteNodeValue.
                        XmlHelper.WriteNodeValue(first_path_method, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method").Select(x => x.Val).FirstOrDefault());
                        index = 1;
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_method, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guid", first_path_method, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_method, "streamT");                                 //添加streamT属性
                        select_result_firstPath_node.AppendChild(first_path_method);
                        index++;

                        // All ten result elements share the name first_path_method_result and
                        // differ only in index, in guid first_path_project_N and in the source Id
                        // first_path_method_result_N, so readers of the file must tell them apart
                        // by these attributes rather than by element name.
                        XmlNode first_path_project_1 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_1, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_1", first_path_project_1, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_1, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_1, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_1").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_1);
                        index++;

                        XmlNode first_path_project_2 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_2, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_2", first_path_project_2, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_2, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_2, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_2").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_2);
                        index++;

                        XmlNode first_path_project_3 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_3, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_3", first_path_project_3, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_3, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_3, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_3").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_3);
                        index++;

                        XmlNode first_path_project_4 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_4, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_4", first_path_project_4, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_4, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_4, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_4").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_4);
                        index++;

                        XmlNode first_path_project_5 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_5, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_5", first_path_project_5, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_5, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_5, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_5").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_5);
                        index++;

                        XmlNode first_path_project_6 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_6, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_6", first_path_project_6, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_6, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_6, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_6").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_6);
                        index++;

                        XmlNode first_path_project_7 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_7, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_7", first_path_project_7, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_7, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_7, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_7").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_7);
                        index++;

                        XmlNode first_path_project_8 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_8, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_8", first_path_project_8, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_8, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_8, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_8").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_8);
                        index++;

                        XmlNode first_path_project_9 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_9, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_9", first_path_project_9, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_9, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_9, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_9").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_9);
                        index++;

                        // The tenth result is the last; adding an eleventh means copying this
                        // block, which then takes index 12 and pushes the date element to 13.
                        XmlNode first_path_project_10 = file_xmlDoc.CreateElement("first_path_method_result");
                        XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_10, "index");          //添加index属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_10", first_path_project_10, "guid");                                      //添加guid属性
                        XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_10, "streamT");                                 //添加streamT属性
                        XmlHelper.WriteNodeValue(first_path_project_10, currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_method_result_10").Select(x => x.Val).FirstOrDefault());
                        select_result_firstPath_node.AppendChild(first_path_project_10);

						index++;

						XmlNode first_path_project_date = file_xmlDoc.CreateElement("first_path_project_date");
						XmlHelper.WriteAttribute(file_xmlDoc, index.ToString(), first_path_project_date, "index");          //添加index属性
						XmlHelper.WriteAttribute(file_xmlDoc, "first_path_project_date", first_path_project_date, "guid");                                      //添加guid属性
						XmlHelper.WriteAttribute(file_xmlDoc, "guidT", first_path_project_date, "streamT");                                 //添加streamT属性
                        // Only a value that DateTime.TryParse accepts under the current culture is
                        // written, reformatted as yyyy-MM-dd with any time part dropped; an empty
                        // or unparsable value leaves the element empty, but it is still appended.
                        var dateVal = currentProjectInfo.ProjectInfoList.Where(x => x.Id == "first_path_project_date").Select(x => x.Val).FirstOrDefault();
                        if(!string.IsNullOrEmpty(dateVal) && DateTime.TryParse(dateVal, out DateTime dateTime))
                        {
                            XmlHelper.WriteNodeValue(first_path_project_date, dateTime.ToString("yyyy-MM-dd"));
                        }
						select_result_firstPath_node.AppendChild(first_path_project_date);
						index++;

						// select_result is attached only after all its children are built, so it
						// ends up as the single child of the cleared Selects node.
						selectsNode.AppendChild(select_result_firstPath_node);
                    }

                    //复审结果
                    var reviewResult = currentProjectInfo.ProjectInfoList.Where(x => x.Id == "reviewResult").Select(x => x.Val).FirstOrDefault();
                    // SelectNodes gives a live XmlNodeList, so it is copied to a list first. The
                    // elements appended below are named reviewResult and sit under matching nodes,
                    // so they can also match "//reviewResult".
                    var reviewResultNodes = file_xmlDoc.SelectNodes("//reviewResult").Cast<XmlNode>().ToList();
                    // For each reviewResult node, an existing val child receives the value;
                    // otherwise a nested reviewResult element carrying the value is appended.
                    foreach (XmlNode reviewResultNode in reviewResultNodes)
                    {
                        // A relative name in SelectSingleNode looks only at direct val children of
                        // this node, not deeper descendants.
                        XmlNode reviewResultValNode = reviewResultNode.SelectSingleNode("val");
                        if (reviewResultValNode != null)
                        {
                            XmlHelper.WriteNodeValue(reviewResultValNode, reviewResult);
                        }
                        else
                        {
                            // The nested element gets fixed guidP, guidT and version attributes;
                            // because it is itself named reviewResult, a repeated run over the
                            // saved file matches it too and, since it has no val child, it gains
                            // its own nested reviewResult.
                            XmlElement reviewResultSub = file_xmlDoc.CreateElement("reviewResult");
                            XmlHelper.WriteAttribute(file_xmlDoc, "math", reviewResultSub, "guidP");
                            XmlHelper.WriteAttribute(file_xmlDoc, "guid", reviewResultSub, "guidT");
                            XmlHelper.WriteAttribute(file_xmlDoc, "v_new_1", reviewResultSub, "version");
                            XmlHelper.WriteNodeValue(reviewResultSub, reviewResult);

                            reviewResultNode.AppendChild(reviewResultSub);
                        }
                    }

                    //澄清数据
                    var secondReviewResultNodes = file_xmlDoc.SelectNodes("//secondReviewResult").Cast<XmlNode>().ToList();
                    // secondReviewResult nodes are handled the same way as reviewResult nodes and
                    // receive the same reviewResult value from ProjectInfoList; the query result
                    // is copied to a list for the same reason given above.
                    foreach (XmlNode secondReviewResultNode in secondReviewResultNodes)
                    {
                        XmlNode secondReviewResultValNode = secondReviewResultNode.SelectSingleNode("val");
                        if (secondReviewResultValNode != null)
                        {
                            XmlHelper.WriteNodeValue(secondReviewResultValNode, reviewResult);
                        }
                        else
                        {
                            // Uses the same fixed guidP, guidT and version values as the
                            // reviewResult sub-element, so both kinds of appended node look alike
                            // apart from their name.
                            XmlElement secondReviewResultSub = file_xmlDoc.CreateElement("secondReviewResult");
                            XmlHelper.WriteAttribute(file_xmlDoc, "math", secondReviewResultSub, "guidP");
                            XmlHelper.WriteAttribute(file_xmlDoc, "guid", secondReviewResultSub, "guidT");
                            XmlHelper.WriteAttribute(file_xmlDoc, "v_new_1", secondReviewResultSub, "version");
                            XmlHelper.WriteNodeValue(secondReviewResultSub, reviewResult);

                            secondReviewResultNode.AppendChild(secondReviewResultSub);
                        }
                    }

                    #endregion

                    // Saving overwrites the file that was loaded and happens only after every
                    // earlier step succeeded, so an exception anywhere before this point leaves
                    // the file on disk unchanged.
                    file_xmlDoc.Save(destPath);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                //捕获到异常，生成错误格式信息          
                errorMsg = ex.Message;
                // The full exception text from ToString, including the stack trace, goes to the
                // log under the PackageDataService_NM.GenerateFileBid prefix, while the caller
                // sees only ex.Message in errorMsg.
                LogHelper.WriteLog($@"PackageDataService_NM.GenerateFileBid{ex}");
                return false;
            }

            // Reached only when the lock block finishes normally, by which point result is true;
            // both failure paths return earlier.
            return result;
        }

    }


}
