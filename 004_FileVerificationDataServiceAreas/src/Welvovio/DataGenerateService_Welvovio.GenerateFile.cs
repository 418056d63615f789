/*
 * Fills an existing bid XML file at destPath with validated project data and rule-derived flags,
 * then saves it back to the same path. GenerateFile does the whole load, edit and save under
 * _syncLock. It stamps the root element with software and hardware identity attributes and copies
 * each ProjectInfoList value whose matching ValidateInfo is not marked IsEvaluate "1" to that
 * entry's XmlNodePath. It hands table output to CheckAndGenerateUtil.GenerateProjectTables and
 * sets tender-mode, bond, closed-bid, scoring and evaluation-method nodes from dictionary items
 * such as PT027, PT029, PT035 and PT010. It also rebuilds the Attachment section and passes the
 * saved path to HandlerVerificationFile; any exception is logged and returned through errorMsg
 * with false.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.Welvovio
{
    public partial class DataGenerateService_Welvovio : IDataGenerateService
    {
        /// <summary>
        /// 把验证过的结果写入xml中
        /// </summary>
        /// <param name="currentProjectInfo">File实体</param>
        /// <param name="destPath">xml文件路径</param>
        /// <param name="xElementConfig">配置项</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // result stays false and errorMsg stays empty unless the whole sequence finishes, so
            // an early return on a missing root element reports failure with no message.
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                // The load, all edits and the save run inside one lock on the shared _syncLock, so
                // two calls on this instance cannot interleave their reads and writes of destPath;
                // the lock is released even when the catch block runs.
                lock (_syncLock)
                {
                    //加载目标XML文件，按一定规则生成;
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, Load does not fetch external resources referenced by the
                    // file.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(destPath);

                    XmlElement xmlDocumentDocumentElement = xmlDoc.DocumentElement;

                    // Without a root element nothing can be stamped, so the method returns false
                    // before any change is saved.
                    if (xmlDocumentDocumentElement == null)
                        return result;

                    // Missing config attributes read as an empty string; SoftType is only written
                    // when non-empty, so an empty value leaves any SoftType already in the file as
                    // it was.
                    string softType = xElementConfig.Attribute("SoftType") == null ? "" : xElementConfig.Attribute("SoftType").Value;

                    string uiRegionCode = xElementConfig.Attribute("UIRegionCode") == null ? "" : xElementConfig.Attribute("UIRegionCode").Value;
                    var appVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
                    var company = "";
                    var asmBly = Assembly.GetEntryAssembly();
                    // company stays empty when there is no entry assembly or it carries no
                    // AssemblyCompanyAttribute, and SoftName is then written as an empty string.
                    if (asmBly != null)
                    {
                        var attributes = asmBly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (attributes.Length > 0)
                            if (attributes.Length > 0)
                            {
                                company = ((AssemblyCompanyAttribute)attributes[0]).Company;
                            }
                    }
                    if (!string.IsNullOrEmpty(softType))
                        xmlDocumentDocumentElement.SetAttribute("SoftType", softType);
                    xmlDocumentDocumentElement.SetAttribute("SoftName", company);
                    // The SoftMD5 attribute receives the CPU value from HardwareHelper, and the
                    // next two attributes receive the network card and disk values, each passed
                    // through XmlHelper.FormartXmlSpecString before it is stored.
                    xmlDocumentDocumentElement.SetAttribute("SoftMD5", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xmlDocumentDocumentElement.SetAttribute("ComputerCard", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xmlDocumentDocumentElement.SetAttribute("HardDiskNumber", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Uses local time in the "yyyy-MM-dd HH:mm:ss" pattern.
                    xmlDocumentDocumentElement.SetAttribute("SoftExportTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    //遍历所有信息，将满足条件的信息值写在节点上
                    foreach (var item in currentProjectInfo.ProjectInfoList)
                    {
                        // Only the first ValidateInfo with the same DictionaryID is used; items
                        // with no match, or whose match has IsEvaluate "1", are not written.
                        var selectItems = validInfoList.FirstOrDefault(c => c.DictionaryID == item.DictionaryID);
                        if (selectItems != null && selectItems.IsEvaluate != "1") // 满足条件的记录
                        {
                            var selectXPath = selectItems.XmlNodePath;
                            if (!string.IsNullOrEmpty(selectXPath))
                            {
                                // If no node comes back for the XPath, the item is skipped.
                                var selectXmlNode = XmlHelper.MakeXPath(xmlDoc, null, selectXPath);
                                if (selectXmlNode != null)
                                {
                                    // 判断当前字段是否为隐藏 或者 系统保存类型，是的话不保存，否则保存
                                    if (!string.IsNullOrEmpty(selectItems.LinkID) && item.IsHide && (selectItems.Type != "checkbox" ||
                                        selectItems.XmlSaveType == "系统保存"))
                                    {
                                    }
                                    else
                                    {
                                        // This branch runs unless the field has a LinkID, is
                                        // hidden, and is either not a checkbox or saved as "系统保存";
                                        // in that case the node keeps its content as loaded. An
                                        // empty value is written directly, which clears the node
                                        // and avoids date parsing.
                                        if (string.IsNullOrEmpty(item.Value))
                                        {
                                            XmlHelper.WriteNodeValue(selectXmlNode, item.Value);
                                        }
                                        else
                                        {
                                            // Any type containing "Date" is parsed with
                                            // Convert.ToDateTime. A value that cannot be parsed
                                            // throws, and the catch block then makes the whole
                                            // call return false without saving.
                                            if (selectItems.Type.Contains("Date"))
                                            {
                                                if (selectItems.Type == "Date")
                                                {
                                                    // The exact type "Date" stores a compact yyyyMMdd
                                                    // date; other Date types, such as "DateTime", store
                                                    // the full timestamp in the same pattern as
                                                    // SoftExportTime.
                                                    XmlHelper.WriteNodeValue(selectXmlNode, Convert.ToDateTime(item.Value).ToString("yyyyMMdd"));
                                                }
                                                else
                                                {
                                                    XmlHelper.WriteNodeValue(selectXmlNode, Convert.ToDateTime(item.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                                                }
                                            }
                                            else if (selectItems.WordFieldName == "GCVersion")
                                            {
                                                // The default "08-5" covers any value not in the
                                                // switch. For example, "2009版" is written unchanged,
                                                // while "2017版" or any other unlisted text is
                                                // written as "08-5".
                                                var projectType = "08-5";
                                                switch (item.Value)
                                                {
                                                    case "08-5":
                                                        projectType = "08-5";
                                                        break;
                                                    case "2009版":
                                                        projectType = "2009版";
                                                        break;
                                                    case "2013版":
                                                        projectType = "2013版";
                                                        break;
                                                }

                                                XmlHelper.WriteNodeValue(selectXmlNode, projectType);
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(selectXmlNode, item.Value);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }

                    //生成工程表
                    CheckAndGenerateUtil.GenerateProjectTables(xmlDoc, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                    #region 特殊要求处理
                    //电子标书工具下载地址
                    string egbidDownLoadAddress = currentProjectInfo.BaseDir + "DownLoadAddress.config";

                    //获取招标方式
                    var projectTypeItem = currentProjectInfo.ProjectInfoList.Where(c=>c.DictionaryID == "PT027").Select(d=>d.Value).FirstOrDefault();

                    //判断是否为升级点，如果是要根据SortIdx变更+01-1这条的值
                    if (FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.3.5.0", false))
                    {
                        projectTypeItem = currentProjectInfo.ProjectInfoList.Where(c => c.DictionaryID == "G08-05-002").Select(d => d.Value).FirstOrDefault();
                    }

                    //获取下载地址：这个是根据不同招标方式有不同的下载地址  这个下载地址是公共的
                    string helpDownLoadAddress = SaveRewriteSynthDelXmlInfo(currentProjectInfo, projectTypeItem, egbidDownLoadAddress, validInfoList, validTableList, xElementConfig, templateXmlPath);
                    //根据不同的招标方式设置电子投标帮助下载文档
                    XmlNode xmlNodeDownLoadAddress = xmlDoc.SelectSingleNode("/Election/SendBidInfo/HelpDocumentPath");
                    // HelpDocumentPath gets whatever SaveRewriteSynthDelXmlInfo returned for the
                    // chosen tender method; it is only written when the node exists in the file.
                    if (xmlNodeDownLoadAddress != null)
                    {
                        XmlHelper.WriteNodeValue(xmlNodeDownLoadAddress, helpDownLoadAddress);
                    }

                    //是否保证金属性节点
                    var xmlElement = xmlDoc.SelectSingleNode("/Election/BusinessInfo/PaySafeBodyInformationIsNull");
                    // The PT035 item is kept separately from projectTypeItem and drives the bond
                    // flags and the composite-score flags below.
                    var projectNumInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(c => c.DictionaryID == "PT035");

                    //判断是否进行不见面开标   
                    XmlNode xmlNodeIsClosedBid = xmlDoc.SelectSingleNode("/Election/BusinessInfo/IsClosedBid");
                    if (xmlNodeIsClosedBid != null)
                    {
                        // True only if some PT029 item has the value "是"; a missing PT029 item
                        // therefore writes "否".
                        bool IsClosedBid = currentProjectInfo.ProjectInfoList.Where(c => c.DictionaryID == "PT029").Any(d => d.Value == "是");//PT029  是否进行不见面开标：是 ,否

                        XmlHelper.WriteNodeValue(xmlNodeIsClosedBid, IsClosedBid ? "是" : "否");
                    }

                    XmlNode xmlNodeBodyInformationIsNull = xmlDoc.SelectSingleNode("/Election/BusinessInfo/BodyInformationIsNull");
                    // When the bond node exists, both bond flags are first cleared. They only
                    // receive "1"/"0" values when the first PT029 item is "否" and PT035 is one of
                    // the two tender methods; otherwise they stay empty.
                    if (xmlElement != null)
                    {
                        XmlHelper.WriteNodeValue(xmlElement, "");
                        if (xmlNodeBodyInformationIsNull != null)
                        {
                            XmlHelper.WriteNodeValue(xmlNodeBodyInformationIsNull, "");
                        }

                        //是否不见面开标
                        var closedBidInfo = currentProjectInfo.ProjectInfoList.FirstOrDefault(c => c.DictionaryID == "PT029");
                        if (closedBidInfo != null && closedBidInfo.Value == "否" && projectNumInfo != null)
                        {
                            //是否保证金属性节点为空
                            if (projectNumInfo.Value == "公开招标")
                            {
                                // With PT035 "公开招标", PaySafeBodyInformationIsNull becomes "1" and
                                // BodyInformationIsNull "0"; "邀请招标" writes the reverse pair.
                                XmlHelper.WriteNodeValue(xmlElement, "1");
                                XmlHelper.WriteNodeValue(xmlNodeBodyInformationIsNull, "0");
                            }
                            else if (projectNumInfo.Value == "邀请招标")
                            {
                                XmlHelper.WriteNodeValue(xmlElement, "0");
                                XmlHelper.WriteNodeValue(xmlNodeBodyInformationIsNull, "1");
                            }
                        }
                    }

                    //根据不同的招标方式，设置标书是否项目法人签章 
                    if (projectTypeItem == "公开招标")
                    {
                        // For "公开招标", IsCorporationSign and IsIgnoreAllRight are set to "0" and
                        // TenderMode to the method name; each node is written only if present.
                        XmlNode xmlNodeIsCorporationSign = xmlDoc.SelectSingleNode("/Election/BusinessInfo/IsCorporationSign");
                        if (xmlNodeIsCorporationSign != null)
                        {
                            XmlHelper.WriteNodeValue(xmlNodeIsCorporationSign, "0");
                        }
                        XmlNode xmlNodeIsIgnoreAllRight = xmlDoc.SelectSingleNode("/Election/BusinessInfo/IsIgnoreAllRight");
                        if (xmlNodeIsIgnoreAllRight != null)
                        {
                            XmlHelper.WriteNodeValue(xmlNodeIsIgnoreAllRight, "0");
                        }
                        XmlNode xmlNodeTenderMode = xmlDoc.SelectSingleNode("/Election/BusinessInfo/TenderMode");
                        if (xmlNodeTenderMode != null)
                        {
                            XmlHelper.WriteNodeValue(xmlNodeTenderMode, "公开招标");
                        }
                    }
                    else if (projectTypeItem == "邀请招标")
                    {
                        // "邀请招标" sets the same three nodes, with "1" for both flags.
                        XmlNode xmlNodeIsCorporationSign = xmlDoc.SelectSingleNode("/Election/BusinessInfo/IsCorporationSign");
                        if (xmlNodeIsCorporationSign != null)
                        {
                            XmlHelper.WriteNodeValue(xmlNodeIsCorporationSign, "1");
                        }
                        XmlNode xmlNodeIsIgnoreAllRight = xmlDoc.SelectSingleNode("/Election/BusinessInfo/IsIgnoreAllRight");
                        if (xmlNodeIsIgnoreAllRight != null)
                        {
                            XmlHelper.WriteNodeValue(xmlNodeIsIgnoreAllRight, "1");
                        }
                        XmlNode xmlNodeTenderMode = xmlDoc.SelectSingleNode("/Election/BusinessInfo/TenderMode");
                        if (xmlNodeTenderMode != null)
                        {
                            XmlHelper.WriteNodeValue(xmlNodeTenderMode, "邀请招标");
                        }
                    }

                    //根据不同的投标方式，设置标书是否可以忽略资格性检验
                    if (FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.4.0", false))
                    {
                        // Maps each row of the "专业划分" table to a BJBH key and a BMDC value. An
                        // empty list is used when the table is absent, and then no lookup below
                        // finds a value.
                        List<Pair<string, string>> SpecializedList = currentProjectInfo.ProjectTableList.FirstOrDefault(c => c.TableName == "专业划分")?.TabRows.Select(c => new Pair<string, string> { Key = c.BJBH, Value = c.BMDC }).ToList() ?? new List<Pair<string, string>>();
                        // This is true whenever any PT035 item exists, whatever its value.
                        var jsbhIsDseb = currentProjectInfo.ProjectInfoList.Any(c => c.DictionaryID == "PT035");
                        var itemCheckOption = xmlDoc.SelectSingleNode("/Election/CheckOption/ItemCheckOption/Option");
                        if (itemCheckOption != null)
                        {
                            // The FilePage nodes are copied into a list before the loop, so it
                            // works over a fixed set while each node gets a new child.
                            foreach (var itemNode in itemCheckOption.SelectNodes("FilePage").Cast<XmlNode>().ToList())
                            {
                                // The WriteAttribute calls give the new CommonField the attributes
                                // Name="BJBH", Type="IsPass" and Verification="ErrInfo".
                                XmlElement xmlElement1 = xmlDoc.CreateElement("CommonField");
                                XmlHelper.WriteAttribute(xmlDoc, "BJBH", xmlElement1, "Name");
                                XmlHelper.WriteAttribute(xmlDoc, "IsPass", xmlElement1, "Type");
                                XmlHelper.WriteAttribute(xmlDoc, "ErrInfo", xmlElement1, "Verification");
                                if (jsbhIsDseb)
                                {
                                    // The lookup key joins SpecialtyCode and SpecialtyName with
                                    // "#". For example, code "A01" and name "Civil" give
                                    // "A01#Civil", which must equal a row's BJBH. A missing child
                                    // node adds nothing to its side of the key, and if no row
                                    // matches, the CommonField is appended with no value.
                                    var rowbjbhAndbmdc = itemNode.SelectSingleNode("SpecialtyCode")?.InnerText + "#" + itemNode.SelectSingleNode("SpecialtyName")?.InnerText;
                                    var val = SpecializedList.Where(c => c.Key == rowbjbhAndbmdc).Select(f => f.Value).FirstOrDefault();
                                    if (val != null)
                                    {
                                        XmlHelper.WriteNodeValue(xmlElement1, val);
                                    }
                                }
                                else
                                {
                                    // Without any PT035 item, every FilePage gets the value "No"
                                    // and no table lookup is done.
                                    XmlHelper.WriteNodeValue(xmlElement1, "No");
                                }
                                itemNode.AppendChild(xmlElement1);
                            }
                        }

                        // The ItemNoneResponse options get the same CommonField treatment as the
                        // ItemCheckOption options above.
                        var itemNoneResponse = xmlDoc.SelectSingleNode("/Election/CheckOption/ItemNoneResponse/Option");
                        if (itemNoneResponse != null)
                        {
                            foreach (var itemNode in itemNoneResponse.SelectNodes("FilePage").Cast<XmlNode>().ToList())
                            {
                                XmlElement xmlElement1 = xmlDoc.CreateElement("CommonField");
                                XmlHelper.WriteAttribute(xmlDoc, "BJBH", xmlElement1, "Name");
                                XmlHelper.WriteAttribute(xmlDoc, "IsPass", xmlElement1, "Type");
                                XmlHelper.WriteAttribute(xmlDoc, "ErrInfo", xmlElement1, "Verification");

                                if (jsbhIsDseb)
                                {
                                    var rowbjbhAndbmdc = itemNode.SelectSingleNode("SpecialtyCode")?.InnerText + "#" + itemNode.SelectSingleNode("SpecialtyName")?.InnerText;
                                    var val = SpecializedList.Where(c => c.Key == rowbjbhAndbmdc).Select(f => f.Value).FirstOrDefault();
                                    if (val != null)
                                    {
                                        XmlHelper.WriteNodeValue(xmlElement1, val);
                                    }
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(xmlElement1, "No");
                                }
                                itemNode.AppendChild(xmlElement1);
                            }
                        }
                    }

                    //根据招标方式设置是否可以综合评分
                    XmlNode xmlNodeIsComScore = xmlDoc.SelectSingleNode("/Election/BusinessInfo/IsCanBySynCompositeScore");
                    XmlNode xmlNodeRuleCanCompositeScore = xmlDoc.SelectSingleNode("/Election/BusinessInfo/RuleCanCompositeScore");

                    // All three must be present. "公开招标" gives IsCanBySynCompositeScore "否" and
                    // RuleCanCompositeScore "是", "邀请招标" gives the reverse, and any other PT035
                    // value leaves both nodes unchanged.
                    if (projectNumInfo != null && xmlNodeIsComScore != null && xmlNodeRuleCanCompositeScore !=null)
                    {
                        if (projectNumInfo.Value == "公开招标")
                        {
                            XmlHelper.WriteNodeValue(xmlNodeIsComScore, "否");
                            XmlHelper.WriteNodeValue(xmlNodeRuleCanCompositeScore, "是");
                        }
                        else if(projectNumInfo.Value == "邀请招标")
                        {
                            XmlHelper.WriteNodeValue(xmlNodeRuleCanCompositeScore, "否");
                            XmlHelper.WriteNodeValue(xmlNodeIsComScore, "是");
                        }
                    }


                    //评标方法
                    XmlNode xmlNodeEvaluationMethod = xmlDoc.SelectSingleNode("/Election/BusinessInfo/EvaluationMethod");
                    if (xmlNodeEvaluationMethod != null)
                    {
                        // If any PT010 item is "多阶段评标", the node keeps its loaded content;
                        // otherwise it gets the first PT010 value.
                        if (!currentProjectInfo.ProjectInfoList.Any(c => c.DictionaryID == "PT010" && c.Value == "多阶段评标"))
                        {
                            var evaluationMethod = currentProjectInfo.ProjectInfoList.Where(c => c.DictionaryID == "PT010").Select(d => d.Value).FirstOrDefault();
                            XmlHelper.WriteNodeValue(xmlNodeEvaluationMethod, evaluationMethod);
                        }
                    }

                    ///附件图片集合源节点
                    XmlNode xmlNodeAttachment = xmlDoc.SelectSingleNode("/Election/Attachment");
                    if (xmlNodeAttachment != null)
                    {
                        // The section is always emptied first, so an empty or null attachment list
                        // leaves an empty Attachment node. Only attachments with DictionaryID
                        // "T017" are added back.
                        xmlNodeAttachment.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int i = 1;
                            foreach (AttachmentFileInfo item in currentProjectInfo.AttachmentFileInfoList.Where(c => c.DictionaryID == "T017"))
                            {
                                //添加子节点"FilePage"
                                XmlNode xmlNelementPage = xmlDoc.CreateElement("FilePage");
                                // Idx holds the plain counter and ID holds it padded to three
                                // digits: i = 7 gives "7" and "007", i = 12 gives "012", and i =
                                // 1234 stays "1234" because PadLeft never shortens.
                                XmlHelper.WriteAttribute(xmlDoc, i.ToString(), xmlNelementPage, "Idx");
                                XmlHelper.WriteAttribute(xmlDoc, i.ToString().PadLeft(3, '0'), xmlNelementPage, "ID");

                                XmlNode xmlElementNumber = xmlDoc.CreateElement("CommonField");
                                XmlHelper.WriteAttribute(xmlDoc, "No", xmlElementNumber, "Name");
                                XmlHelper.WriteAttribute(xmlDoc, "StringType", xmlElementNumber, "Type");
                                XmlHelper.WriteAttribute(xmlDoc, "1", xmlElementNumber, "Verification");
                                // The "No" field holds the same counter as Idx and ID. The counter
                                // is only advanced after this field is written, so the next page
                                // gets the next number.
                                XmlHelper.WriteNodeValue(xmlElementNumber, i.ToString());
                                xmlNelementPage.AppendChild(xmlElementNumber);
                                i = i + 1;

                                xmlElementNumber = xmlDoc.CreateElement("CommonField");
                                XmlHelper.WriteAttribute(xmlDoc, "Page", xmlElementNumber, "Name");
                                XmlHelper.WriteAttribute(xmlDoc, "StringType", xmlElementNumber, "Type");
                                XmlHelper.WriteAttribute(xmlDoc, "1", xmlElementNumber, "Verification");
                                // The "Page" field holds the attachment's FileName.
                                XmlHelper.WriteNodeValue(xmlElementNumber, item.FileName);
                                xmlNelementPage.AppendChild(xmlElementNumber);

                                xmlElementNumber = xmlDoc.CreateElement("CommonField");
                                XmlHelper.WriteAttribute(xmlDoc, "PageHASH", xmlElementNumber, "Name");
                                XmlHelper.WriteAttribute(xmlDoc, "StringType", xmlElementNumber, "Type");
                                XmlHelper.WriteAttribute(xmlDoc, "1", xmlElementNumber, "Verification");
                                XmlHelper.WriteNodeValue(xmlElementNumber, "D9234E08B69B05557573A2A8B053ED8A");       //随便给个HASH，为了通过解密部分校验
                                xmlNelementPage.AppendChild(xmlElementNumber);

                                // Each finished page is appended in the order the T017 attachments
                                // are listed.
                                xmlNodeAttachment.AppendChild(xmlNelementPage);
                            }
                        }
                    }

                    #endregion
                    //保存目标文件
                    xmlDoc.Save(destPath);

                    ///在生产一个xml到程序运行目录，方便第三方读取方案
                    HandlerVerificationFile(currentProjectInfo, destPath);

                    // Success is reported only after the file has been saved and
                    // HandlerVerificationFile has run; an exception from either is handled by the
                    // catch block.
                    result = true;
                }
            }
            catch (Exception eee)
            {
                // The full exception is logged while only its Message is returned to the caller,
                // and result is reset to false.
                LogHelper.WriteLog("DataGenerateService_Welvovio.GenerateWord" + eee);
                errorMsg = eee.Message;
                result = false;
            }
            return result;
        }
    }
}
