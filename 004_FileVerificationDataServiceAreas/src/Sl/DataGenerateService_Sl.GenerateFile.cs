/*
 * Fills in, in place, an XML document that already exists at destPath, using one bidder project's
 * data, and then saves it back to the same path. Under a shared lock it writes root attributes
 * (namespace, project id, creator, hardware identifiers, creation time), then single values from
 * the first sheet, then table rows under the configured table nodes, then the catalogue sequences,
 * overview text, a composed form text, the logo, the submit-type fields, the attachment list and
 * the extra nodes. Later steps can overwrite earlier ones, so their order matters. After saving,
 * it passes the written ProjectId to UpdateManufacturingCodeto. Any exception is logged and turned
 * into a false result, with the message in errorMsg.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.Sl
{
    /// <summary>
    /// 素兰项目需要的生成xml的方法 
    /// </summary>
    public partial class DataGenerateService_Sl : IDataGenerateService
    {
        #region 素兰需要的


        /// <summary>
        /// 【直接生成其他文件】
        /// </summary>
        /// <param name="currentProjectInfo"></param>
        /// <param name="templateXmlPath">Xml模板路径</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig,ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null,ThreadSafeObservableCollection<SelectInfo> SelectList = null,string templateXmlPath = "")
        {
            // flag becomes true only after every step up to and including the post-save call has
            // finished. The early return for a missing root therefore yields false with an empty
            // errorMsg.
            bool flag = false;
            errorMsg = string.Empty;
            try
            {
                // Holding _lockobject across load, edit and save means two threads calling through
                // this lock never interleave on a document.
                lock (_lockobject)//锁死。只能一个线程生成一个文档
                {
                    #region 写入文档属性

                    //1.加载生成一个xml模板对象，用于操作，把xml生成为对象
                    XmlDocument doc = new XmlDocument();
                    // destPath must already hold well-formed XML. It serves as the template and is
                    // overwritten by doc.Save at the end. A load failure throws and is handled by
                    // the catch block.
                    doc.Load(destPath);
                    XmlElement root = doc.DocumentElement;
                    // A document without a root element is neither edited nor saved.
                    if (root == null)
                        return flag;


                    // The namespace comes from the config's XMLNS attribute and is empty when that
                    // attribute is absent.
                    string name =  xElementConfig.Attribute("XMLNS") == null ? "" : xElementConfig.Attribute("XMLNS").Value;
                    string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    string companyName = "";
                    // Creator is the Company of the entry assembly's AssemblyCompanyAttribute. It
                    // stays empty when there is no entry assembly or no such attribute.
                    Assembly info = Assembly.GetEntryAssembly();
                    if (info != null)
                    {
                        var obj = info.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (obj.Length > 0)
                        {
                            companyName = ((AssemblyCompanyAttribute)obj[0]).Company;
                        }
                    }

                    // XmlNamespace is set here only when configured. For version 4.6 and above,
                    // the index file can replace it further down.
                    if (!string.IsNullOrEmpty(name))
                    {
                        root.SetAttribute("XmlNamespace", name);
                    }

                    //获取标共信息
                    var currentCodeInfo =  currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(a => a.Code == ConstField.Guid);
                    if (currentCodeInfo != null)
                    {
                        // The path is built by plain string concatenation, so either AttachmentDir
                        // must end with a separator or RelativePath must start with one.
                        var fullpath = currentProjectInfo.AttachmentDir + currentCodeInfo.RelativePath;
                        if (System.IO.File.Exists(fullpath))
                        {
                            var value = XmlHelper.GetXmlAttributeValue(XElement.Load(fullpath), "TbSerial");
                            root.SetAttribute("ProjectId", value);
                        }
                    }
                    root.SetAttribute("Creator", companyName);
                    // Each hardware value goes through FormartXmlSpecString before it is stored as
                    // an attribute.
                    root.SetAttribute("CpuId",XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu())); //写Cpu序列号
                    root.SetAttribute("MacAddress", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));//写网卡Mac地址
                    root.SetAttribute("HardDiskSerialNum",XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));//写硬盘序列号
                    // CreateTime uses local time in ConstDateTimeFormatStr.
                    root.SetAttribute("CreateTime", DateTime.Now.ToString(ConstField.ConstDateTimeFormatStr));

                    //4.6及以上版本从索引文件读取命名空间
                    if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 4.6m)
                    {
                        // For example, ProjectCode "P01" looks for Index_P01.xml directly under
                        // BaseDir.
                        string indexPath = Path.Combine(currentProjectInfo.BaseDir, "Index_" + currentProjectInfo.ProjectCode + ".xml");
                        if (File.Exists(indexPath))
                        {
                            // Reads XmlNamespace from the first DOCUMENT element of the index
                            // file. Because this runs after the config value was written, the
                            // index file wins when both exist.
                            string xmlnsValue = XmlHelper.GetXmlAttributeValue(XDocument.Load(indexPath).XPathSelectElement("//DOCUMENT"), "XmlNamespace");
                            root.SetAttribute("XmlNamespace", xmlnsValue);
                        }
                    }


                    //第一个Sheet页面
                    foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                    {
                        //3.写入接受数据
                        ValidateInfo vaildInfo = validInfoList.FirstOrDefault(a => a.CellColumnNumber == baseInfo.CellColumnNumber && a.CellRowNumber == baseInfo.CellRowNumber);
                        // Each first-sheet entry is matched to its ValidateInfo by cell row and
                        // column, and the first match wins. Items without a match, or flagged
                        // IsEvaluate, leave the template node untouched.
                        if (vaildInfo == null || vaildInfo.IsEvaluate == ConstField.One) continue;   //IsEvaluate标记的项属性不用写入
                        string strNodePath = vaildInfo.XmlNodePath;
                        if (string.IsNullOrEmpty(strNodePath))
                            continue;
                        // MakeXPath turns the configured path into a node of doc. If no node
                        // results, the value is dropped.
                        XmlNode node = XmlHelper.MakeXPath(doc, null, strNodePath);//将节点路径转化为XmlNode对象
                        if (node == null)
                            continue;

                        //判断总表头是否需要隐藏
                        if (!string.IsNullOrEmpty(vaildInfo.LinkID) && baseInfo.IsHide && !(vaildInfo.Type == ConstField.Two && vaildInfo.XmlSaveType != "2"))
                        {
                            continue;
                        }

                        // Empty values are written as they are, which clears the node text, before
                        // any date conversion that would throw on empty input.
                        if (string.IsNullOrEmpty(baseInfo.Value))
                        {
                            XmlHelper.WriteNodeValue(node, baseInfo.Value);
                            continue;
                        }
                        //如果是日期类型，要转化成xml的格式
                        if (vaildInfo.Type.Contains("DateTime"))
                        {
                            // Exactly "DateTime" uses ConstDateN90TimeFormatStr, and any other
                            // type containing "DateTime" uses ConstDateTimeFormatStr.
                            // Convert.ToDateTime throws on unparseable text, which aborts the
                            // whole generation through the catch block.
                            if (vaildInfo.Type == "DateTime")
                            {
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString(ConstField.ConstDateN90TimeFormatStr));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString(ConstField.ConstDateTimeFormatStr));
                            }
                            continue;
                        }
                        {
                            // For the hash algorithm field, the chosen name is replaced by a code
                            // string: MD5 gives "0", SHA-1 gives "00" and SHA-256 gives "0000".
                            // Any other name keeps the default "0".
                            if (vaildInfo.WordFieldName == "InputFileHashAlgorithm")
                            {
                                string hashAlg = "0";
                                switch (baseInfo.Value)
                                {
                                    case "MD5":
                                        hashAlg = "0";
                                        break;
                                    case "SHA-1":
                                        hashAlg = "00";
                                        break;
                                    case "SHA-256":
                                        hashAlg = "0000";
                                        break;
                                }
                                XmlHelper.WriteNodeValue(node, hashAlg);
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, baseInfo.Value);
                            }
                            continue;
                        }
                    }

                    //第二个Sheet页面
                    int id = 1;
                    string tmp = "";
                    string tmp1 = "";
                    int lineindex = 0;
                    string tempXmlNodePath = "";
                    // Records the node paths already emptied, so that several ProjectTableList
                    // entries sharing one path append to the same node instead of wiping each
                    // other's rows.
                    List<string> unisOrToDelete = new List<string>();    //需要被删除的OR节点
                    int jgIdx = 1;
                    foreach (var tabInfo in currentProjectInfo.ProjectTableList)
                    {
                        //找到strNodePath在xml的位置
                        var tableNode = xElementConfig.Elements("Pages").Elements("TablePath").FirstOrDefault(a => a.Attribute("Name").Value == tabInfo.Name);
                        //XmlNodePath
                        if (tableNode != null && tableNode.Attribute("XmlNodePath")!=null &&!string.IsNullOrEmpty(tableNode.Attribute("XmlNodePath").Value))
                        {
                            //把要插入的行写到那里把节点找成XmlNode出来
                            string strNodePath1 = tableNode.Attribute("XmlNodePath").Value;
                            // The rows go under the node at the configured path. When that path is
                            // not found, a new element named after the table is used instead.
                            XmlNode node2 = doc.SelectSingleNode(strNodePath1);
                            if (node2 == null)
                            {
                                node2 = doc.CreateElement(tabInfo.Name);
                            }
                            if (!unisOrToDelete.Contains(strNodePath1))
                            {
                                node2.InnerXml = "";
                                unisOrToDelete.Add(strNodePath1);
                            }

                            //某表多个PId（一对多或者多对一）
                            if (!tabInfo.IsOr || tmp != tabInfo.Code)
                            {
                                id = 1;
                            }

                            tmp = tabInfo.Code;

                            if (tabInfo.TabRows != null)
                            {
                                foreach (var tableRow in tabInfo.TabRows)
                                {
                                    // The TableValidate entry is chosen by ExcelSheetIndex and
                                    // Code, so every row of one table uses the same entry. Its
                                    // XmlRowName names each row element.
                                    var validTableInfo = validTableList.FirstOrDefault(p => p.ExcelSheetIndex == tabInfo.ExcelSheetIndex && p.Code == tabInfo.Code);


                                    XmlNode nodeTableTr = doc.CreateElement(validTableInfo.XmlRowName);
                                    //写id
                                    XmlHelper.WriteAttribute(doc, id.ToString(), nodeTableTr, "ID");
                                    //状态描述
                                    string status = CheckAndGenerateUtil.GetJGCode(id);
                                    XmlHelper.WriteAttribute(doc, status, nodeTableTr, "Status");

                                    if (tableRow.TabRows != null)
                                    {
                                        // i counts only the columns actually written (visible and
                                        // with a path). This keeps each row's ID and Code
                                        // attributes consecutive even when hidden columns are
                                        // skipped.
                                        int i = 1;      //指示行属性成员的编号
                                        //写行里面的数据
                                        foreach (var spectable in tableRow.TabRows)
                                        {
                                            var validInfo = validInfoList.FirstOrDefault(a => a.CellColumnNumber == spectable.Value.CellColumnNumber && a.CellRowNumber == spectable.Value.CellRowNumber);

                                            if (validInfo!=null && !validInfo.IsHide)
                                            {
                                                string strNodePath3 = validInfo.XmlNodePath;
                                                if (!string.IsNullOrEmpty(strNodePath3))
                                                {
                                                    // The column element is named by XmlNodePath itself,
                                                    // so that value must be a plain element name.
                                                    XmlNode node1 = doc.CreateElement(strNodePath3);
                                                    //是否隐藏的写死0和1
                                                    if (validInfo.TypeInword == ConstField.Two)
                                                    {
                                                        // For TypeInword Two, "1" is written only when the
                                                        // lowercased cell value equals ConstField.One. An
                                                        // empty or null cell, or any other value, gives "0".
                                                        var isHide = spectable.Value != null && !string.IsNullOrEmpty(spectable.Value.Value) &&spectable.Value.Value.ToLower() == ConstField.One;
                                                        //判断为真取到的是1 判断为假取0
                                                        XmlHelper.WriteNodeValue(node1, isHide ? "1" : "0");
                                                    }
                                                    else if (tabInfo.IsOr && validInfo.Identity == ConstField.One) //如果是多对一，写入当前行的ID
                                                    {
                                                        // In an IsOr table, the Identity column receives the
                                                        // current row id instead of the cell text.
                                                        XmlHelper.WriteNodeValue(node1, id.ToString());
                                                    }
                                                    else if (spectable.Value != null && !string.IsNullOrEmpty(spectable.Value.Value))
                                                    {
                                                        DateTime dtime;
                                                        //2020-11-26 由于格式化成天，造成与配置不符合，强行更改
                                                        if (validInfo.Type == "DateTime" && DateTime.TryParse(spectable.Value.Value, out dtime))
                                                        {
                                                            XmlHelper.WriteNodeValue(node1, dtime.ToString(ConstField.ConstDateN90TimeFormatStr));
                                                        }
                                                        else if (validInfo.Type == "String" && DateTime.TryParse(spectable.Value.Value, out dtime))
                                                        {
                                                            XmlHelper.WriteNodeValue(node1, dtime.ToString("yyyy-MM-dd HH:mm:ss"));
                                                        }
                                                        else if (validInfo.Type == "Date" && DateTime.TryParse(spectable.Value.Value, out dtime))
                                                        {
                                                            XmlHelper.WriteNodeValue(node1, dtime.ToString(ConstField.ConstDateTimeFormatStr));
                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(node1, spectable.Value.Value);
                                                        }
                                                    }
                                                    // Each column carries ID i, a Code from
                                                    // GetColumnCode(table code, i), and the cell Name
                                                    // under the attribute named by AttributeNameInXml.
                                                    XmlHelper.WriteAttribute(doc, i.ToString(), node1, "ID");
                                                    //获取列编号
                                                    string stri = CheckAndGenerateUtil.GetColumnCode(validTableInfo.Code, i);
                                                    XmlHelper.WriteAttribute(doc, stri, node1, "Code");
                                                    XmlHelper.WriteAttribute(doc, spectable.Value?.Name ?? string.Empty, node1, validTableInfo.AttributeNameInXml);


                                                    nodeTableTr.AppendChild(node1);
                                                    i += 1;
                                                }
                                            }
                                        }

                                        // For IsOr tables, a trailing SEQUENCE column holds
                                        // lineindex. lineindex resets to 0 when PId changes and
                                        // rises by one when the table Id differs from the previous
                                        // row's. For example, tables A (2 rows) and B (1 row)
                                        // under the same PId give 1, 1, 2; a new PId with table C
                                        // starts again at 1.
                                        if (validTableInfo.IsOr == ConstField.One)
                                        {
                                            if (tmp1 != validTableInfo.PId)
                                            {
                                                lineindex = 0;
                                            }
                                            tmp1 = validTableInfo.PId;
                                            if (tempXmlNodePath != validTableInfo.Id)
                                            {
                                                lineindex += 1;
                                            }
                                            tempXmlNodePath = validTableInfo.Id;
                                            //写行里面的数据
                                            XmlNode node1 = doc.CreateElement("SEQUENCE");

                                            XmlHelper.WriteNodeValue(node1, lineindex.ToString());
                                            // i already points one past the last data column, so
                                            // this column's ID and Code follow the row's columns.
                                            XmlHelper.WriteAttribute(doc, i.ToString(), node1, "ID");
                                            //获取列编号
                                            string stri = CheckAndGenerateUtil.GetColumnCode(validTableInfo.Code, i);
                                            XmlHelper.WriteAttribute(doc, stri, node1, "Code");
                                            XmlHelper.WriteAttribute(doc, "ORDER", node1, validTableInfo.AttributeNameInXml);
                                            nodeTableTr.AppendChild(node1);
                                        }
                                    }



                                    // The row is appended and id advanced even when no column was
                                    // written for it.
                                    node2.AppendChild(nodeTableTr);
                                    id += 1;
                                }
                            }
                            jgIdx += 1;
                        }
                    }


                    //是否增加例外条件
                    bool isAdd = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "v1.0.8", true);

                    // Every catalogue node gets a SEQUENCE child with fixed ID and Code. Its value
                    // is ConstZY_Catalog_Value only when the PurchaseStatus child's text equals
                    // ConstZY_ZGB, and empty otherwise.
                    XmlNodeList catalogueNodes = doc.SelectNodes(ConstField.ConstZyCatalogeNodePath);
                    foreach (XmlNode cNode in catalogueNodes)
                    {
                        XmlElement node2 = doc.CreateElement("SEQUENCE");
                        XmlHelper.WriteAttribute(doc, "c9bd9dae-0b48-4b86-8e25-350793a6b470", node2, "ID");
                        XmlHelper.WriteAttribute(doc, "8087b855-d160-427f-9a8f-70b785a0dfec", node2, "Code");
                        XmlHelper.WriteAttribute(doc, "ExceptionOrDeviationNo", node2, ConstField.ConstZyCatalogAttrbuteName);
                        var purchaseStatus = cNode.SelectSingleNode("PurchaseStatus");
                        if (purchaseStatus != null && purchaseStatus.InnerText == ConstField.ConstZY_ZGB)
                        {
                            XmlHelper.WriteNodeValue(node2, ConstField.ConstZY_Catalog_Value);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(node2, "");
                        }
                        cNode.AppendChild(node2);
                    }

                    //中英文替换并设置
                    string zzData = Env_Sl.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, ConstField.ConstZzNodePath, true);
                    CheckAndGenerateUtil.SetXmlContent(doc, ConstField.ConstZyOverviewOfSubNodePath, zzData);
                    
                    string zzData1 = Env_Sl.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, ConstField.ConstEnZzNodePath, false);
                    CheckAndGenerateUtil.SetXmlContent(doc, ConstField.ConstEnZyOverviewOfSubNodePath, zzData1);


                    XmlNode formNode = doc.SelectSingleNode(ConstField.ConstZyFormNodePath);
                    FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "v2.7.0", false);

                    // haveBidSelecter is true when any entry has the ConstZY_Key_Bool_Is key,
                    // whatever its value.
                    bool haveBidSelecter = currentProjectInfo.ProjectInfoList.Any(a => a.Key == ConstField.ConstZY_Key_Bool_Is);//A14
                    if (formNode != null)
                    {
                        // Each lookup takes the Value of the first entry with that key, or null
                        // when none exists. A null concatenates as an empty string.
                        var headValue = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_HEAD").Select(a => a.Value).FirstOrDefault();
                        var needCheck = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_NEED").Select(a => a.Value).FirstOrDefault();
                        var refundCheck = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_REFUND").Select(a => a.Value).FirstOrDefault();
                        var refundType = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_REFUND_TYPE").Select(a => a.Value).FirstOrDefault();
                        var refundText = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_REFUND_TEXT").Select(a => a.Value).FirstOrDefault();
                        var remarkText = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_REMARK").Select(a => a.Value).FirstOrDefault();

                        // The form text is a fixed sequence of markers chosen by the flags. For
                        // example, need "1", refund "1", a type other than FULL and an empty
                        // refund text give HEAD, head value, HEAD_END, NEED, REFUND, REFUND_PART,
                        // EMPTY, REFUND_PART_END.
                        string formValue = "FORM_TEXT_HEAD" + headValue + "FORM_TEXT_HEAD_END";
                        // The flags are compared with "1" exactly, so a null, "0" or any other
                        // value takes the else branch.
                        if (needCheck == "1")
                        {
                            formValue += "FORM_TEXT_NEED";
                            if (refundCheck == "1")
                            {
                                formValue += "FORM_TEXT_REFUND";
                                if (refundType == "FORM_REFUND_TYPE_FULL")
                                {
                                    formValue += "FORM_TEXT_REFUND_FULL";
                                }
                                else
                                {
                                    formValue = formValue + "FORM_TEXT_REFUND_PART" + (string.IsNullOrEmpty(refundText) ? "FORM_TEXT_EMPTY" : refundText) + "FORM_TEXT_REFUND_PART_END";
                                }
                            }
                            else
                            {
                                formValue += "FORM_TEXT_NO_REFUND";
                            }
                        }
                        else
                        {
                            formValue += "FORM_TEXT_NO_NEED";
                        }

                        //例外条件
                        if (isAdd && !haveBidSelecter)
                        {
                            if (currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_RESUBMIT").Select(a => a.Value).FirstOrDefault() == "1")
                            {
                                var resubmitText = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_RESUBMIT_TEXT").Select(a => a.Value).FirstOrDefault();
                                formValue = formValue + "FORM_TEXT_RESUBMIT" + resubmitText + "FORM_TEXT_RESUBMIT_END";
                            }
                            else
                            {
                                formValue += "FORM_TEXT_NO_RESUBMIT";
                            }
                            formValue = formValue + "FORM_TEXT_REMARK_EX" + (string.IsNullOrEmpty(remarkText) ? "FORM_TEXT_EMPTY" : remarkText) + "FORM_TEXT_REMARK_END";
                        }
                        else
                        {
                            formValue = formValue + "FORM_TEXT_REMARK" + (string.IsNullOrEmpty(remarkText) ? "FORM_TEXT_EMPTY" : remarkText) + "FORM_TEXT_REMARK_END";
                        }

                        // The assembled text is written to the form node in a single call, and
                        // only when that node exists.
                        XmlHelper.WriteNodeValue(formNode, formValue);
                    }

                    // The fallback template path is built from the application base directory and
                    // ProjectID with backslash separators. It is passed to GetXmlBase64ByLogo
                    // along with templateXmlPath.
                    string temXmlPath = AppDomain.CurrentDomain.BaseDirectory + "\\OutputFiles\\" + currentProjectInfo.ProjectID + "\\模板\\v2.5.0Template.xml";
                    //读取模板logo数据
                    string logoText = GetXmlBase64ByLogo(currentProjectInfo, temXmlPath, validInfoList, xElementConfig,templateXmlPath);
                    // The logo text is computed even if the document has no logo node, in which
                    // case it is discarded.
                    XmlNode logoNode = doc.SelectSingleNode(ConstField.ConstZyLogoNodePath);
                    if (logoNode != null)
                    {
                        XmlHelper.WriteNodeValue(logoNode , logoText);
                    }

                    //递交类型
                    var submitType = currentProjectInfo.ProjectInfoList.Where(a => a.Key == "FORM_KEY_SUBMIT_TYPE").Select(a => a.Value).FirstOrDefault();
                    string submitTypeName = "";
                    string submitVersionText = "";
                    string submitTypeCode = "";
                    // The newer mapping handles types A–D and also sets a type code. The older one
                    // handles A, E and F and leaves the code empty. An unmatched type leaves the
                    // name (and code) empty, but the version text is still written.
                    if (isAdd)
                    {
                        submitVersionText = "SUBMIT_VERSION_NEW";
                        switch (submitType)
                        {
                            case "SUBMIT_TYPE_A":
                                submitTypeName = "SUBMIT_NAME_A";
                                submitTypeCode = "SUBMIT_CODE_A";
                                break;
                            case "SUBMIT_TYPE_B":
                                submitTypeName = "SUBMIT_NAME_B";
                                submitTypeCode = "SUBMIT_TYPE_B";
                                break;
                            case "SUBMIT_TYPE_C":
                                submitTypeName = "SUBMIT_NAME_C";
                                submitTypeCode = "SUBMIT_TYPE_C";
                                break;
                            case "SUBMIT_TYPE_D":
                                submitTypeName = "SUBMIT_NAME_D";
                                submitTypeCode = "SUBMIT_TYPE_D";
                                break;
                        }
                    }
                    else
                    {
                        submitVersionText = "SUBMIT_VERSION_OLD";
                        switch (submitType)
                        {
                            case "SUBMIT_TYPE_A":
                                submitTypeName = "SUBMIT_OLD_NAME_A";
                                break;
                            case "SUBMIT_TYPE_E":
                                submitTypeName = "SUBMIT_OLD_NAME_E";
                                break;
                            case "SUBMIT_TYPE_F":
                                submitTypeName = "SUBMIT_OLD_NAME_F";
                                break;
                        }
                    }

                    // Each of the three submit nodes is written only if the template contains it.
                    XmlNode submitNode = doc.SelectSingleNode("//DOCUMENT/SUBMITTYPENAME");
                    if (submitNode != null)
                    {
                        XmlHelper.WriteNodeValue(submitNode, submitTypeName);
                    }
                    submitNode = doc.SelectSingleNode("//DOCUMENT/SUBMITVERSION");
                    if (submitNode != null)
                    {
                        XmlHelper.WriteNodeValue(submitNode, submitVersionText);
                    }
                    submitNode = doc.SelectSingleNode("//DOCUMENT/SUBMITTYPECODE");
                    if (submitNode != null)
                    {
                        XmlHelper.WriteNodeValue(submitNode, submitTypeCode);
                    }

                    //附件列表
                    XmlNode attachmentListNode = doc.SelectSingleNode("//DOCUMENT/ATTACHMENTLIST");
                    if (attachmentListNode != null)
                    {
                        attachmentListNode.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int attachIdx = 1;
                            // Only attachments with a FileName become rows, and attachIdx counts
                            // only those, so skipped entries leave no gaps. Status is the index
                            // padded to three digits: 7 gives "007", and 1234 stays "1234".
                            foreach (var attachment in currentProjectInfo.AttachmentFileInfoList.Where(a => !string.IsNullOrEmpty(a.FileName)))
                            {
                                XmlNode rowNode = doc.CreateElement("ATTACHMENTROW");
                                XmlHelper.WriteAttribute(doc, attachIdx.ToString(), rowNode, "ID");
                                XmlHelper.WriteAttribute(doc, attachIdx.ToString().PadLeft(3, '0'), rowNode, "Status");
                                XmlNode seqNode = doc.CreateElement("SEQUENCE");
                                XmlHelper.WriteAttribute(doc, "ATTACHMENT_SEQ_ID_1", seqNode, "ID");
                                XmlHelper.WriteAttribute(doc, "ATTACHMENT_SEQ_CODE_1", seqNode, "Code");
                                XmlHelper.WriteAttribute(doc, "AttachmentNo", seqNode, ConstField.ConstZyCatalogAttrbuteName);
                                XmlHelper.WriteNodeValue(seqNode, attachIdx.ToString());
                                rowNode.AppendChild(seqNode);
                                // attachIdx is advanced after the first SEQUENCE has taken its
                                // value, so the ID, Status and AttachmentNo of one row all share
                                // the same number.
                                attachIdx++;
                                seqNode = doc.CreateElement("SEQUENCE");
                                XmlHelper.WriteAttribute(doc, "ATTACHMENT_SEQ_ID_2", seqNode, "ID");
                                XmlHelper.WriteAttribute(doc, "ATTACHMENT_SEQ_CODE_2", seqNode, "Code");
                                XmlHelper.WriteAttribute(doc, "AttachmentName", seqNode, ConstField.ConstZyCatalogAttrbuteName);
                                XmlHelper.WriteNodeValue(seqNode, attachment.FileName);
                                rowNode.AppendChild(seqNode);
                                seqNode = doc.CreateElement("SEQUENCE");
                                XmlHelper.WriteAttribute(doc, "ATTACHMENT_SEQ_ID_3", seqNode, "ID");
                                XmlHelper.WriteAttribute(doc, "ATTACHMENT_SEQ_CODE_3", seqNode, "Code");
                                XmlHelper.WriteAttribute(doc, "AttachmentRemark", seqNode, ConstField.ConstZyCatalogAttrbuteName);
                                XmlHelper.WriteNodeValue(seqNode, "ATTACHMENT_REMARK_VALUE");
                                rowNode.AppendChild(seqNode);
                                attachmentListNode.AppendChild(rowNode);
                            }
                        }
                    }

                    // EXTRANODE1 to EXTRANODE4 are emptied and, only for SUBMIT_TYPE_D, given
                    // fixed values. EXTRANODE5 works the other way round: it keeps its template
                    // content for D and is emptied otherwise.
                    XmlNode extraNode1 = doc.SelectSingleNode("//DOCUMENT/EXTRANODE1");
                    if (extraNode1 != null)
                    {
                        extraNode1.InnerXml = string.Empty;
                        if (submitType == "SUBMIT_TYPE_D")
                        {
                            XmlHelper.WriteNodeValue(extraNode1, "EXTRA_VALUE_1");
                        }
                    }
                    XmlNode extraNode2 = doc.SelectSingleNode("//DOCUMENT/EXTRANODE2");
                    if (extraNode2 != null)
                    {
                        extraNode2.InnerXml = string.Empty;
                        if (submitType == "SUBMIT_TYPE_D")
                        {
                            XmlHelper.WriteNodeValue(extraNode2, "EXTRA_VALUE_2");
                        }
                    }
                    XmlNode extraNode3 = doc.SelectSingleNode("//DOCUMENT/EXTRANODE3");
                    if (extraNode3 != null)
                    {
                        extraNode3.InnerXml = string.Empty;
                        if (submitType == "SUBMIT_TYPE_D")
                        {
                            XmlHelper.WriteNodeValue(extraNode3, "EXTRA_VALUE_3");
                        }
                    }
                    XmlNode extraNode4 = doc.SelectSingleNode("//DOCUMENT/EXTRANODE4");
                    if (extraNode4 != null)
                    {
                        extraNode4.InnerXml = string.Empty;
                        if (submitType == "SUBMIT_TYPE_D")
                        {
                            XmlHelper.WriteNodeValue(extraNode4, "EXTRA_VALUE_4");
                        }
                    }
                    XmlNode extraNode5 = doc.SelectSingleNode("//DOCUMENT/EXTRANODE5");
                    if (extraNode5 != null && submitType != "SUBMIT_TYPE_D")
                    {
                        extraNode5.InnerXml = string.Empty;
                    }

                    //生成后保存文件
                    doc.Save(destPath);

                    //生成后验证文件是否准确
                    UpdateManufacturingCodeto(currentProjectInfo, templateXmlPath, XmlHelper.GetXmlAttributeValue(root, "ProjectId"));

                    #endregion
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message reaches errorMsg, while the log receives the full
                // exception text.
                LogHelper.WriteLog("GenerateOtherFile" + ex);
                errorMsg = ex.Message;
                return false;
            }
            return flag;
        }


    }

    #endregion
}
