/*
 * Fills an existing bid summary XML file at destPath in place from the in-memory bidder data, then
 * saves it back. GenerateFileBid loads the document and stamps the root with tool, hardware and
 * time attributes. It writes single-value project fields to nodes found through the validation
 * list, and rebuilds each configured table node as Row and Column elements numbered by Order and
 * coded through CheckAndGenerateUtil. The fixed SubExpertsTable and MainPersonTable sections are
 * then cleared and regenerated from named project entries and attachments, and NAME nodes are
 * emptied when a 共同体 entry exists. Any exception stops the run before saving, is logged, and
 * returns false with its message in errorMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FileVerification.IDataService;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace FileVerification.DataService.Areas.Jalnolix
{
    public partial class DataGenerateService_Jalnolix : IDataGenerateService
    {
        /// <summary>
        /// 生成投标文件摘要
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <param name="currentProjectInfo"></param>
        /// <param name="destPath"></param>
        /// <param name="xElementConfig"></param>
        /// <param name="validInfoList"></param>
        /// <param name="validTableList"></param>       
        /// <param name="bunchInfo"></param>
        /// <param name="SelectList"></param> 
        /// <param name="templateXmlPath"></param> 


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // isSuccess only becomes true after the document has been saved; every failure leaves
            // through the catch, which returns false directly.
            Boolean isSuccess = false;
            // errorMsg stays empty on success and receives the exception message on failure, so
            // callers check the returned Boolean first and read errorMsg only when it is false.
            errorMsg = "";

            try
            {
                // An XmlDocument is used so that the XPath strings held in the validation items
                // and config elements can be resolved with SelectSingleNode and SelectNodes.
                XmlDocument xmlDoc = new XmlDocument();

                // destPath is both input and output: the file must already exist and be
                // well-formed, otherwise Load throws and the method returns false without writing
                // anything.
                xmlDoc.Load(destPath);

                // root receives the tool and machine attributes below, and the table loop may also
                // append newly created table elements directly under the document element.
                XmlElement root = xmlDoc.DocumentElement;

                //文档类型
                var vType = xElementConfig.Attribute("Vtype")?.Value;


                // zzshq stays empty when there is no entry assembly or it has no
                // AssemblyCompanyAttribute, so the root attribute is still written, just with an
                // empty value.
                string zzshq = "";


                //设置标书制作工具的信息
                Assembly assembly = Assembly.GetEntryAssembly();
                // GetEntryAssembly can return null, for example when the process was not started
                // from a managed executable, hence the guard.
                if (assembly != null)
                {
                    object[] assemblyAttributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (assemblyAttributes != null && assemblyAttributes.Length > 0)
                    {
                        // Only the first company attribute found is used.
                        zzshq = ((AssemblyCompanyAttribute)assemblyAttributes[0]).Company;
                    }
                }
                // SetAttribute overwrites a value already present in the loaded file, so running
                // the method again replaces these stamps rather than duplicating them.
                root.SetAttribute(GalririaStrData.zzgj, zzshq);
                // The CPU, network card and disk strings from HardwareHelper are passed through
                // XmlHelper.FormartXmlSpecString before they are stored as attribute values.
                root.SetAttribute(GalririaStrData.cpu, XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                root.SetAttribute(GalririaStrData.mac, XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                root.SetAttribute(GalririaStrData.cip, XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                // The timestamp uses local time from DateTime.Now in the GalririaStrData.cdatetime
                // format, the same format used below for full date-time fields.
                root.SetAttribute(GalririaStrData.zzsj, DateTime.Now.ToString(GalririaStrData.cdatetime));

                //投标单位(如果没有单位信息，取项目编号)
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    // When IsAcceptConsortium is false, the 工程编号 entry is made present with an
                    // empty value: an existing entry is blanked, otherwise a new one is added
                    // carrying the Id of the matching validation item. Because the loop below also
                    // writes empty values, this can clear the matching node in the file.
                    var projectInfo = new ProjectNumberInfo()
                    {
                        Name = "工程编号",
                    };
                    // validNumber is the validation item named 工程编号; its Id is only needed when
                    // ProjectInfoList has no entry of that name.
                    var validNumber = validInfoList.FirstOrDefault(a => a.Name == "工程编号");
                    var r = currentProjectInfo.ProjectInfoList.Where(a => a.Name == "工程编号")
                        .FirstOrDefault();

                    if (r == null)
                    {
                        projectInfo.Id = validNumber.Id;
                        projectInfo.Value = "";

                        // The entry is added to the caller's ProjectInfoList, so it remains there
                        // after the method returns.
                        currentProjectInfo.ProjectInfoList.Add(projectInfo);
                    }
                    else
                    {
                        // Blanking r.Value likewise changes the caller's data, not a copy.
                        r.Value = "";
                    }
                }

                //保存信息table 项目编号，投标)
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    // Each project field is matched to its validation item by Name, and the first
                    // match wins if names repeat.
                    var valid = validInfoList.FirstOrDefault(a => a.Name == baseInfo.Name);
                    // IsEvaluate is compared with the string "true", so any other text, null
                    // included, lets the field through.
                    if (valid == null || valid.IsEvaluate == "true") {
                        continue;
                    }
                    //找到对应的xml节点
                    var xmlNodePath = valid.XmlNodePath;

                    // A field whose validation item has no XmlNodePath has no target in the
                    // document and is skipped.
                    if (string.IsNullOrEmpty(xmlNodePath))
                    {
                        continue;
                    }

                    // The three price paths are swapped for their _New counterparts before lookup;
                    // every other path is used as given.
                    if (xmlNodePath == XmlNodeHelper.Price_Tag_Total)
                    {
                        xmlNodePath = XmlNodeHelper.Price_Tag_Total_New;
                    }
                    else if (xmlNodePath == XmlNodeHelper.Price_Tag_Item)
                    {
                        xmlNodePath = XmlNodeHelper.Price_Tag_Item_New;
                    }
                    else if (xmlNodePath == XmlNodeHelper.Price_Tag_Unit)
                    {
                        xmlNodePath = XmlNodeHelper.Price_Tag_Unit_New;
                    }

                    // The path is resolved against the whole document and the first match is
                    // taken; if nothing matches, the field is dropped and no node is created for
                    // it.
                    XmlNode node = xmlDoc.SelectSingleNode(xmlNodePath);

                    if (node != null)
                    {
                        //判断多选框有选中时的存储值(隐藏id和文件内容为否，不进行存储)
                        if (!(!string.IsNullOrEmpty(valid.LinkID) && baseInfo.IsHide && (valid.Type != "行政指标" || valid.XmlSaveType == "自动筛选多选框")))
                        {
                            if (!string.IsNullOrEmpty(baseInfo.Value))
                            {
                                var value = "";
                                // Date handling depends on Type: exactly 时间 keeps only hours and
                                // minutes, and any other Type containing 时间 gets the full
                                // cdatetime format. Convert.ToDateTime throws on text it cannot
                                // parse, which ends the whole generation through the catch.
                                if (valid.Type.Contains("时间"))
                                {
                                    if (valid.Type == "时间")
                                    {
                                        // For example, a value whose time part is 9:05 is written
                                        // as 09:05.
                                        value = Convert.ToDateTime(baseInfo.Value).ToString("HH:mm");
                                    }
                                    else
                                    {
                                        value = Convert.ToDateTime(baseInfo.Value).ToString(GalririaStrData.cdatetime);
                                    }
                                }
                                else
                                {
                                    value = baseInfo.Value;
                                }
                                // Values of non-time types are written exactly as stored.
                                XmlHelper.WriteNodeValue(node, value);
                            }
                            else
                            {
                                // Null or empty values still reach WriteNodeValue, so a cleared
                                // field overwrites whatever the node held in the loaded file.
                                XmlHelper.WriteNodeValue(node, baseInfo.Value);                                
                            }
                            
                        }
                        
                    }
                }

                // These variables carry over from table to table: IsOrCode holds the previous
                // processed table's Code, LastOrCode and currOr the Id and PId of the last IsOr
                // validation table, Ids the tag paths already cleared, orCode the row number and
                // tableC the group number.
                string IsOrCode = "";
                string LastOrCode = "";
                var Ids = new List<string>();
                int orCode = 1, tableC = 0;
                string currOr = "";
                // Tables are handled in list order, and that order matters because the numbering
                // state above carries over between them.
                foreach (var tableInfo in currentProjectInfo.ProjectTableList)
                {
                    // Config ProjectTable elements are matched by their tableCode attribute; a
                    // table with no entry or with an empty XmlTagPath produces nothing in the
                    // output.
                    var projectTableTag = xElementConfig.Elements("ProjectTables").Elements("ProjectTable").FirstOrDefault(a => a.Attribute("tableCode").Value == tableInfo.Code);
                    if (projectTableTag == null || projectTableTag.Attribute("XmlTagPath") == null || string.IsNullOrEmpty(projectTableTag.Attribute("XmlTagPath").Value))
                    {
                        continue;
                    }

                    var tag_name = projectTableTag.Attribute("XmlTagPath").Value;
                    // XmlTagPath is resolved as an XPath against the whole document, taking the
                    // first match.
                    var tag_node = xmlDoc.SelectSingleNode(tag_name);

                    //如果节点不存在
                    if (tag_node == null)
                    {
                        // When the path is not found, an element named after the table is created
                        // under the root to hold the rows.
                        tag_node = xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement(tableInfo.Name));
                    }

                    // A tag node is cleared only the first time its path is seen, so several
                    // tables mapped to the same path append their rows into one node instead of
                    // erasing each other.
                    if (!Ids.Contains(tag_name))
                    {
                        tag_node.InnerXml = "";
                        Ids.Add(tag_name);
                    }

                    // Row numbering restarts at 1 for each table, except when an IsOr table
                    // follows a processed table with the same Code. For example, tables A (IsOr, 2
                    // rows), A (IsOr, 1 row) and B give rows 1, 2, 3, and then B starts again at
                    // 1.
                    if(!tableInfo.IsOr || IsOrCode != tableInfo.Code)
                    {                        
                        orCode = 1;
                    }
                    IsOrCode = tableInfo.Code;

                    //表循环
                    if (tableInfo.TabRows != null)
                    {
                        foreach (var rows in tableInfo.TabRows)
                        {
                            // The validation table is found by Code on every row; it supplies the
                            // row element name, the base for column codes and the attribute name
                            // written on each column.
                            var validTable = validTableList.FirstOrDefault(t => t.Code == tableInfo.Code);

                            // The row's Order and JG-2018V-Code both derive from orCode, the code
                            // through CheckAndGenerateUtil.GetJGCode.
                            XmlNode rowNode = xmlDoc.CreateElement(validTable.XmlRowName);
                            XmlHelper.WriteAttribute(xmlDoc, orCode.ToString(), rowNode, "Order");
                            var jgCode = CheckAndGenerateUtil.GetJGCode(orCode);
                            XmlHelper.WriteAttribute(xmlDoc, jgCode, rowNode, "JG-2018V-Code");

                            //行循环
                            if (rows.TabRows != null)
                            {
                                // Row is the column position inside this row and only advances for
                                // columns actually emitted, so skipped columns leave no gaps in
                                // Order.
                                int Row = 1;
                                foreach (var columnInfo in rows.TabRows)
                                {
                                    // Columns are matched to validation items by Key against Name;
                                    // unmatched or hidden items, and items without XmlNodePath,
                                    // produce no Column.
                                    var valid = validInfoList.FirstOrDefault(a => a.Name == columnInfo.Key);

                                    if (valid != null && !valid.IsHide)
                                    {
                                        //找到对应的xml节点
                                        var xmlNodePath = valid.XmlNodePath;

                                        if (!string.IsNullOrEmpty(xmlNodePath))
                                        {
                                            // Here XmlNodePath is used as the new element's name
                                            // rather than as an XPath, so it must be a valid XML
                                            // name or CreateElement throws.
                                            XmlNode columnNode = xmlDoc.CreateElement(xmlNodePath);
                                            //是否及不可用
                                            if (valid.TypeInword == "行政指标")
                                            {
                                                // Columns whose TypeInword is 行政指标 become 是 when the
                                                // value is "true" in any letter case, and 否
                                                // otherwise, including null or empty values.
                                                var isTrue = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "true";
                                                XmlHelper.WriteNodeValue(columnNode, isTrue ? "是" : "否");
                                            }
                                            else if (tableInfo.IsOr && valid.Identity == "true")
                                            {
                                                // In IsOr tables the identity column carries the
                                                // running row number instead of the stored value, so
                                                // tables that continue numbering stay consecutive.
                                                XmlHelper.WriteNodeValue(columnNode, orCode.ToString());
                                            }
                                            else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                            {
                                                
                                                DateTime dt;
                                                // Each typed branch requires the value to parse as a
                                                // DateTime; text that does not parse falls through
                                                // to the last branch and is written unchanged
                                                // instead of failing.
                                                if (valid.Type == "时间" && DateTime.TryParse(columnInfo.Value.Value, out dt) )
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, dt.ToString("HH:mm"));
                                                }
                                                else if (valid.Type == "单选框" && DateTime.TryParse(columnInfo.Value.Value, out dt))
                                                {
                                                    if(!string.IsNullOrEmpty(valid.OutputFormat))
                                                    {
                                                        // OutputFormat, when set, is used as a DateTime
                                                        // format string; otherwise yyyyMMdd is used.
                                                        XmlHelper.WriteNodeValue(columnNode, dt.ToString(valid.OutputFormat));
                                                    }else
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, dt.ToString("yyyyMMdd"));
                                                    }                                                    
                                                }
                                                else if (valid.Type == "多选框" && DateTime.TryParse(columnInfo.Value.Value, out dt))
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, dt.ToString(GalririaStrData.cdatetime));
                                                }
                                                else
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                                }
                                            }
                                            else if (valid.Type == "文本" || (valid.InputValid ?? "").Contains("动态长度"))
                                            {
                                                if (valid.OutputFormat == "默认文本域不输出")
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, "[*]");
                                                }
                                            }

                                            // Order is the column position, and GetColumnCode
                                            // combines the validation table's Code with that same
                                            // position.
                                            XmlHelper.WriteAttribute(xmlDoc, Row.ToString(), columnNode, GalririaStrData.Order);
                                            var code = CheckAndGenerateUtil.GetColumnCode(validTable.Code, Row);
                                            XmlHelper.WriteAttribute(xmlDoc, code, columnNode, GalririaStrData.JG2018V_Code);
                                            // The attribute named by AttributeNameInXml records
                                            // the column's own Name, or its Key when the value
                                            // object is null.
                                            XmlHelper.WriteAttribute(xmlDoc, columnInfo.Value != null ? columnInfo.Value.Name : columnInfo.Key, columnNode, validTable.AttributeNameInXml);
                                            rowNode.AppendChild(columnNode);
                                            Row++;
                                        }


                                    }
                                }

                                // IsOr is a string flag; when it is "true", an extra Column
                                // holding the group number tableC is appended after the data
                                // columns, taking the next Order position.
                                if (validTable.IsOr == "true")
                                {
                                    // tableC restarts whenever the parent PId changes and
                                    // increases once per new table Id, not per row. For example,
                                    // tables X and Y under parent P, then Z under Q, give every X
                                    // row 1, every Y row 2 and every Z row 1.
                                    if (currOr != validTable.PId)
                                    {
                                        tableC = 0;
                                    }
                                    currOr = validTable.PId;
                                    if (LastOrCode != validTable.Id)
                                    {
                                        tableC++;
                                    }
                                    LastOrCode = validTable.Id;

                                    XmlNode IsOrNode = xmlDoc.CreateElement("Column");
                                    XmlHelper.WriteNodeValue(IsOrNode, tableC.ToString());
                                    XmlHelper.WriteAttribute(xmlDoc, Row.ToString(), IsOrNode, GalririaStrData.Order);
                                    var code = CheckAndGenerateUtil.GetColumnCode(validTable.Code, Row);
                                    XmlHelper.WriteAttribute(xmlDoc, code, IsOrNode, GalririaStrData.JG2018V_Code);
                                    XmlHelper.WriteAttribute(xmlDoc, "IsOr", IsOrNode, validTable.AttributeNameInXml);
                                    rowNode.AppendChild(IsOrNode);
                                }
                            }

                            // Each row element is appended even if it received no columns, and
                            // orCode advances once per row.
                            tag_node.AppendChild(rowNode);
                            orCode++;
                        }
                    }


                }

                //修改班组专业信息，增加班组
                var subexpert = xmlDoc.SelectSingleNode("Data/八_主要班组配置和人员_标段5/SubExpertsTable | 八_主要班组配置和人员_标段5/SubExpertsTable");
                if (subexpert != null)
                {
                    // Existing content is discarded and a single Row with Order 1 is rebuilt from
                    // named entries in ProjectInfoList.
                    subexpert.InnerXml = string.Empty;
                    int orCodee = 1;
                    XmlNode rowNodee = xmlDoc.CreateElement("Row");
                    XmlHelper.WriteAttribute(xmlDoc, orCodee.ToString(), rowNodee, "Order");
                    var jgCode = CheckAndGenerateUtil.GetJGCode(orCodee);
                    XmlHelper.WriteAttribute(xmlDoc, jgCode, rowNodee, "JG-2018V-Code");
                    XmlNode columnNode = xmlDoc.CreateElement("Column");
                    // Each value is taken from the first ProjectInfoList entry with the given
                    // Name; a missing entry passes null to WriteNodeValue.
                    XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "施工单位").Select(t => t.Value).FirstOrDefault());
                    // Columnn gives consecutive Order values 1 to 13, while each JG-2018V-Code is
                    // a fixed literal per field and does not follow Order.
                    int Columnn = 1;
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000023", columnNode, GalririaStrData.JG2018V_Code);
                    // Unlike the table loop, the attribute here is literally named
                    // AttributeNameInXml and holds a fixed field name.
                    XmlHelper.WriteAttribute(xmlDoc, "SubExpertsName", columnNode, "AttributeNameInXml");
                    rowNodee.AppendChild(columnNode);
                    Columnn++;
                    XmlNode columnNode1 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode1, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000024", columnNode1, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubPrincipal", columnNode1, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode1, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "法定代表人(单位负责人签字并盖章)").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode1);
                    Columnn++;
                    XmlNode columnNode2 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode2, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000025", columnNode2, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubTechicalLeader", columnNode2, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode2, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "技术负责人").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode2);
                    Columnn++;
                    XmlNode columnNode3 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode3, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000026", columnNode3, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubSafetyLeader", columnNode3, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode3, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "安全负责人").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode3);
                    Columnn++;
                    XmlNode columnNode4 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode4, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000027", columnNode4, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubFinanceLeader", columnNode4, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode4, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "财务负责人").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode4);
                    Columnn++;
                    XmlNode columnNode5 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode5, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000028", columnNode5, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubBusinessLeader", columnNode5, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode5, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "商务负责人").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode5);
                    Columnn++;
                    XmlNode columnNode6 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode6, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000029", columnNode6, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubWorkLeader", columnNode6, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode6, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "劳务负责人").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode6);
                    Columnn++;
                    XmlNode columnNode7 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode7, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000030", columnNode7, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubQualityLeader", columnNode7, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode7, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "质量负责人").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode7);
                    Columnn++;
                    XmlNode columnNode8 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode8, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000031", columnNode8, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubGeneralManager", columnNode8, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode8, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "总经理").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode8);
                    Columnn++;
                    XmlNode columnNode9 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode9, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000034", columnNode9, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubConstructionOfficer", columnNode9, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode9, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "施工员").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode9);
                    Columnn++;
                    XmlNode columnNode10 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode10, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000035", columnNode10, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubQualityInspector", columnNode10, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode10, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "质检员").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode10);
                    Columnn++;
                    XmlNode columnNode11 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode11, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000036", columnNode11, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubSafetyOfficer", columnNode11, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode11, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "安全员").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode11);
                    Columnn++;
                    XmlNode columnNode12 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode12, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000037", columnNode12, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubMaterialOfficer", columnNode12, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode12, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "材料员").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode12);
                    Columnn++;
                    XmlNode columnNode13 = xmlDoc.CreateElement("Column");
                    XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode13, GalririaStrData.Order);
                    XmlHelper.WriteAttribute(xmlDoc, "00000038", columnNode13, GalririaStrData.JG2018V_Code);
                    XmlHelper.WriteAttribute(xmlDoc, "SubDocumentOfficer", columnNode13, "AttributeNameInXml");
                    XmlHelper.WriteNodeValue(columnNode13, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "资料员").Select(t => t.Value).FirstOrDefault());
                    rowNodee.AppendChild(columnNode13);
                    // The last three columns are added only when a 项目经理 entry exists, taking Order
                    // 14 to 16; 项目副经理 and 项目总工 are then written even if their own entries are
                    // absent.
                    if (currentProjectInfo.ProjectInfoList.Any(t => t.Name == "项目经理"))
                    {
                        Columnn++;
                        XmlNode columnNode14 = xmlDoc.CreateElement("Column");
                        XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode14, GalririaStrData.Order);
                        XmlHelper.WriteAttribute(xmlDoc, "00000032", columnNode14, GalririaStrData.JG2018V_Code);
                        XmlHelper.WriteAttribute(xmlDoc, "SubProjectManager", columnNode14, "AttributeNameInXml");
                        XmlHelper.WriteNodeValue(columnNode14, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "项目经理").Select(t => t.Value).FirstOrDefault());
                        rowNodee.AppendChild(columnNode14);
                        Columnn++;
                        XmlNode columnNode15 = xmlDoc.CreateElement("Column");
                        XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode15, GalririaStrData.Order);
                        XmlHelper.WriteAttribute(xmlDoc, "00000033", columnNode15, GalririaStrData.JG2018V_Code);
                        XmlHelper.WriteAttribute(xmlDoc, "SubProjectViceManager", columnNode15, "AttributeNameInXml");
                        XmlHelper.WriteNodeValue(columnNode15, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "项目副经理").Select(t => t.Value).FirstOrDefault());
                        rowNodee.AppendChild(columnNode15);
                        Columnn++;
                        XmlNode columnNode16 = xmlDoc.CreateElement("Column");
                        XmlHelper.WriteAttribute(xmlDoc, Columnn.ToString(), columnNode16, GalririaStrData.Order);
                        XmlHelper.WriteAttribute(xmlDoc, "00000039", columnNode16, GalririaStrData.JG2018V_Code);
                        XmlHelper.WriteAttribute(xmlDoc, "SubProjectChiefEngineer", columnNode16, "AttributeNameInXml");
                        XmlHelper.WriteNodeValue(columnNode16, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "项目总工").Select(t => t.Value).FirstOrDefault());
                        rowNodee.AppendChild(columnNode16);
                    }
                    // The row is attached after all columns are built, so the section ends up with
                    // exactly one Row.
                    subexpert.AppendChild(rowNodee);
                }

                // Unlike the team table, this path only matches under a Data root element.
                var mainperson = xmlDoc.SelectSingleNode("Data/五_拟投入的项目组织管理_标段5/MainPersonTable");
                if (mainperson != null)
                {
                    // The table is cleared even when there are no attachments, which leaves it
                    // empty.
                    mainperson.InnerXml = string.Empty;
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int orCodee = 1;
                        // Only attachments whose MasterType is 附件材料 become rows, numbered from 1
                        // in list order.
                        foreach (var attachment in currentProjectInfo.AttachmentFileInfoList.Where(t => t.MasterType == "附件材料"))
                        {
                            XmlNode rowNodee = xmlDoc.CreateElement("Row");
                            XmlHelper.WriteAttribute(xmlDoc, orCodee.ToString(), rowNodee, "Order");
                            // The row code is the number left-padded with zeros to three digits: 7
                            // gives 007, 12 gives 012, and 1234 stays 1234.
                            XmlHelper.WriteAttribute(xmlDoc, orCodee.ToString().PadLeft(3, '0'), rowNodee, "JG-2018V-Code");

                            XmlNode columnNode = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, "1", columnNode, GalririaStrData.Order);
                            XmlHelper.WriteAttribute(xmlDoc, "00000005", columnNode, GalririaStrData.JG2018V_Code);
                            XmlHelper.WriteAttribute(xmlDoc, "No", columnNode, "AttributeNameInXml");
                            XmlHelper.WriteNodeValue(columnNode, orCodee.ToString());
                            rowNodee.AppendChild(columnNode);
                            // orCodee advances after the No column is written, so the row's Order,
                            // its code and its No value all share one number.
                            orCodee++;


                            XmlNode columnNode1 = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, "2", columnNode1, GalririaStrData.Order);
                            XmlHelper.WriteAttribute(xmlDoc, "00000006", columnNode1, GalririaStrData.JG2018V_Code);
                            XmlHelper.WriteAttribute(xmlDoc, "FileName", columnNode1, "AttributeNameInXml");
                            XmlHelper.WriteNodeValue(columnNode1, attachment.FileName);
                            rowNodee.AppendChild(columnNode1);


                            XmlNode columnNode2 = xmlDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xmlDoc, "3", columnNode2, GalririaStrData.Order);
                            XmlHelper.WriteAttribute(xmlDoc, "00000007", columnNode2, GalririaStrData.JG2018V_Code);
                            XmlHelper.WriteAttribute(xmlDoc, "PageNumber", columnNode2, "AttributeNameInXml");
                            // PageNumber is always written empty.
                            XmlHelper.WriteNodeValue(columnNode2, "");
                            rowNodee.AppendChild(columnNode2);
                            mainperson.AppendChild(rowNodee);
                        }
                    }
                }

                //处理审比报表没有单位名称的投标形式
                if (currentProjectInfo.ProjectInfoList.Any(t => t.Value == "共同体"))
                {
                    // The // search covers the whole document, and contains(text(),...) tests the
                    // first text child of each NAME element under BIAODUANTONGYONGTIAOLV.
                    var list = xmlDoc.SelectNodes("//BIAODUANTONGYONGTIAOLV/NAME[contains(text(),'（盖章）')]");
                    // Setting IsEmpty to true removes the element's children, so it is saved as a
                    // self-closing tag.
                    foreach (var item in list)
                    {
                        ((XmlElement)item).IsEmpty = true;
                    }
                }


                // The file is written back only here, after every step has succeeded, so an
                // exception earlier leaves the file at destPath as it was loaded.
                xmlDoc.Save(destPath);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // The message goes to errorMsg for the caller, and the full exception text goes to
                // the log.
                errorMsg = ex.Message;
                LogHelper.WriteLog("生成投标文件摘要异常" + ex);
                // Returns false directly; isSuccess is not read on this path.
                return false;
            }

            return isSuccess;
        }


    }
}
