/*
 * Fills an existing bid XML file at destPath from the in-memory project model and the
 * configuration element, then overwrites that file and passes the path to FillProjectInfoXml. All
 * work runs inside one lock, in a fixed order: root attributes (version, vendor, hardware
 * identifiers, timestamp), single-value fields located through each ValidateInfo's XmlNodePath,
 * table rows rebuilt under each table's configured parent node, then fixed post-processing of fee
 * rows, stamp images, the solidified quotation, device and serial-number nodes, and the CACode
 * rows. Any exception is logged and reported through errorMsg with a false result.
 */
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using System.Data;
using System.Security.AccessControl;
using System.Security.Cryptography;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.KcSj;

namespace FileVerification.DataService.Areas.KcSj
{
    public partial class DataGenerateService_KcSj : IDataGenerateService
    {
        /// <summary>
        /// 生成XML文件
        /// </summary>
        /// <param name="currentProjectInfo">文件内容模型</param>
        /// <param name="destPath">生成文件存储路径</param>
        /// <param name="xElementConfig">配置XML根节点</param>
        /// <param name="validInfoList">验证信息集合</param>
        /// <param name="validTableList">表验证信息集合</param>
        /// <param name="bunchInfo">单条记录复制信息集合</param>
        /// <param name="errorMsg">生成XML失败信息</param>
        /// <param name="SelectList">单条记录下拉框信息集合</param>
        /// <returns>true=成功false=失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath,
                             XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false unless every step, including the save and FillProjectInfoXml, completes;
            // the early return on a missing root also yields false but leaves errorMsg empty.
            bool flag = false;
            errorMsg = string.Empty;
            try
            {
                // The whole load-modify-save sequence runs under this lock, so two calls writing
                // the same file cannot interleave. The lock is released on every return and on
                // exceptions.
                lock (s_LockObj)
                {
                    XmlDocument srcXmlDocument = new XmlDocument();
                    // The file at destPath must already exist and be well-formed XML. It serves as
                    // the template that is edited in place and then overwritten at the end; load
                    // failures land in the catch block.
                    srcXmlDocument.Load(destPath);
                    XmlElement rootNode = srcXmlDocument.DocumentElement;
                    if (rootNode == null)
                        return false;
                    // Absent attributes become empty strings. An empty soft version leaves any
                    // existing 软件版本号 attribute on the root as it was.
                    string softVersion = xElementConfig.Attribute("SoftVersion") == null ? "" : xElementConfig.Attribute("SoftVersion").Value;
                    string clientVersion = xElementConfig.Attribute("ClientVersion") == null ? "" : xElementConfig.Attribute("ClientVersion").Value;
                    string assemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    string companyName = "";
                    // The company name comes from the entry assembly's AssemblyCompanyAttribute;
                    // without that attribute 软件厂商 is still written, as an empty string.
                    var ss = Assembly.GetEntryAssembly();//动态加载
                    if (ss != null)
                    {
                        var assemblyCompany = ss.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (assemblyCompany.Length > 0)
                        {
                            companyName = ((AssemblyCompanyAttribute)assemblyCompany[0]).Company;
                        }
                    }
                    if (!string.IsNullOrEmpty(softVersion))
                    {
                        rootNode.SetAttribute("软件版本号", softVersion);
                    }
                    rootNode.SetAttribute("软件厂商", companyName);
                    // Each hardware identifier is passed through XmlHelper.FormartXmlSpecString
                    // before being stored as a root attribute.
                    rootNode.SetAttribute("产生电子签名CPU特征码", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    rootNode.SetAttribute("产生电子签名网卡特征码", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    rootNode.SetAttribute("产生电子签名硬盘特征码", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Local time with second precision, rewritten on every generation.
                    rootNode.SetAttribute("生成时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    #region 1.投标文件基础信息

                    // A field is written only when a ValidateInfo with the same Code exists, its
                    // IsEvaluate is not the exact string "true", it has an XmlNodePath, and
                    // MakeXPath resolves that path to a node. Otherwise it is skipped silently.
                    foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                    {
                        var info = validInfoList.FirstOrDefault(v => v.Code == baseInfo.Code);
                        if (info == null)
                            continue;
                        if (info.IsEvaluate == "true")
                            continue;
                        string nodeParh = info.XmlNodePath;
                        if (string.IsNullOrEmpty(nodeParh))
                            continue;
                        var node = XmlHelper.MakeXPath(srcXmlDocument, null, nodeParh);
                        if (node == null)
                            continue;

                        // A hidden field that has a LinkID is skipped unless its Type is "Bool"
                        // and its XmlSaveType is not "Null"; in that one case the hidden value is
                        // still written.
                        if (!string.IsNullOrEmpty(info.LinkID) && baseInfo.IsHide && (info.Type != "Bool" || info.XmlSaveType == "Null"))
                            continue;

                        // Empty values still go through WriteNodeValue, so the node is rewritten
                        // rather than left with its template content.
                        if (string.IsNullOrEmpty(baseInfo.Value))
                        {
                            XmlHelper.WriteNodeValue(node, baseInfo.Value);
                        }
                        else
                        {
                            // Any type containing "Date" is reformatted: exactly "Date" keeps only
                            // the day, other variants such as "DateTime" keep time to the second.
                            // Convert.ToDateTime throws on unparsable text, which aborts the whole
                            // generation through the catch block.
                            if (info.Type.Contains("Date"))
                            {
                                if (info.Type == "Date")
                                {
                                    XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, baseInfo.Value);
                            }
                        }
                    }

                    #endregion

                    #region 2.投标文件数据信息
                    // State carried across tables: in_num, id and pId drive the extra key column
                    // of IsOr tables, list records parent paths already emptied, and orCodeRow
                    // with orCode numbers rows so consecutive IsOr tables with the same code
                    // continue one sequence.
                    int in_num = 0;
                    string id = "";
                    string pId = "";
                    int row = 1;
                    var list = new List<string>();
                    int orCodeRow = 1;
                    string orCode = "";
                    foreach (var table in currentProjectInfo.ProjectTableList)
                    {
                        // The table's configuration is the first Tables/Table element whose Code
                        // attribute equals table.Code; tables without one, or without a non-empty
                        // XpathParent, produce no rows.
                        var xTable = xElementConfig.Elements("Tables").Elements("Table").FirstOrDefault(c => c.Attribute("Code") != null && c.Attribute("Code").Value == table.Code);
                        if (xTable == null || xTable.Attribute("XpathParent") == null || string.IsNullOrEmpty(xTable.Attribute("XpathParent").Value))
                            continue;
                        string nodeParent = xTable.Attribute("XpathParent").Value;
                        // XpathParent is evaluated against the document. When nothing matches, a
                        // new element named after table.Name is appended to the root and rows go
                        // there instead.
                        var parentNode = srcXmlDocument.SelectSingleNode(nodeParent);
                        if (parentNode == null)
                            parentNode = srcXmlDocument.DocumentElement.AppendChild(srcXmlDocument.CreateElement(table.Name));
                        // A parent node is emptied only the first time its path is seen, so
                        // several tables sharing one parent add rows side by side instead of
                        // erasing each other's.
                        if (!list.Contains(nodeParent))
                        {
                            parentNode.InnerXml = "";
                            list.Add(nodeParent);
                        }
                        // Numbering restarts at 1 unless this table is IsOr and repeats the
                        // previous table's Code. Example: IsOr tables A, A with two rows each give
                        // rows 1, 2 then 3, 4; tables A then B give 1, 2 then 1, 2.
                        if (!table.IsOr || orCode != table.Code)
                        {
                            orCodeRow = 1;
                        }
                        orCode = table.Code;
                        if (table.TabRows != null)
                        {
                            foreach (var tabRow in table.TabRows)
                            {
                                TableValidate tableValidate = null;
                                // The same TableValidate (first match by Code) is used for every
                                // row of the table: XmlRowName names the row element, Code feeds
                                // the column identifiers, and AttributeNameInXml names the
                                // column's label attribute.
                                tableValidate =
                                    validTableList.FirstOrDefault(
                                        c => c.Code == table.Code);
                                var rowNode = srcXmlDocument.CreateElement(tableValidate.XmlRowName);
                                // 序号 holds the running row number and 标识 the code GetJGCode
                                // derives from that same number.
                                XmlHelper.WriteAttribute(srcXmlDocument, orCodeRow.ToString(), rowNode, "序号");
                                string jgCode = CheckAndGenerateUtil.GetJGCode(orCodeRow);
                                XmlHelper.WriteAttribute(srcXmlDocument, jgCode, rowNode, "标识");
                                if (tabRow.TabRows != null)
                                {
                                    // The counter advances only for columns actually appended, so
                                    // skipped columns leave no gaps in 列序号.
                                    int column = 1;
                                    foreach (var columnInfo in tabRow.TabRows)
                                    {
                                        // Columns with no matching rule, hidden rules or no
                                        // XmlNodePath are dropped. Here XmlNodePath is used as an
                                        // element name, not a path, so it must be a valid XML name
                                        // or CreateElement throws.
                                        var validInfo = validInfoList.FirstOrDefault(v => v.Code == columnInfo.Key);
                                        if (validInfo == null)
                                            continue;
                                        if (validInfo.IsHide)
                                            continue;
                                        string columnNodePath = validInfo.XmlNodePath;
                                        if (string.IsNullOrEmpty(columnNodePath))
                                            continue;
                                        var newColumnNode = srcXmlDocument.CreateElement(columnNodePath);
                                        // Bool cells become 正偏离 when the value is "true" in any
                                        // letter case; anything else, including a null or empty
                                        // value, becomes 负偏离.
                                        if (validInfo.TypeInword == "Bool")
                                        {
                                            bool isBoolean = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) &&
                                                             columnInfo.Value.Value.ToLower() == "true";
                                            XmlHelper.WriteNodeValue(newColumnNode,
                                                isBoolean ? "正偏离" : "负偏离");
                                        }
                                        else if (table.IsOr && validInfo.Identity == "true")
                                        {
                                            // In IsOr tables the identity column carries the row
                                            // number instead of the stored value.
                                            XmlHelper.WriteNodeValue(newColumnNode, orCodeRow.ToString());
                                        }
                                        else if (columnInfo.Value != null&&!string.IsNullOrEmpty(columnInfo.Value.Value))
                                        {
                                            DateTime date;
                                            // Unlike the base fields, cells use TryParse: text
                                            // that fails to parse, or a type other than Date,
                                            // DateTime or DateNew, is written unchanged. DateTime
                                            // keeps milliseconds; DateNew stops at seconds.
                                            if (validInfo.Type == "Date" && DateTime.TryParse(columnInfo.Value.Value, out date))
                                            {
                                                XmlHelper.WriteNodeValue(newColumnNode, date.ToString("yyyy-MM-dd"));
                                            }
                                            else if (validInfo.Type == "DateTime" && DateTime.TryParse(columnInfo.Value.Value, out date))
                                            {
                                                XmlHelper.WriteNodeValue(newColumnNode, date.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                                            }
                                            else if (validInfo.Type == "DateNew" && DateTime.TryParse(columnInfo.Value.Value, out date))
                                            {
                                                XmlHelper.WriteNodeValue(newColumnNode, date.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(newColumnNode, columnInfo.Value.Value);
                                            }
                                        }
                                        // A cell with no value skips every branch above, so its
                                        // element has no text, yet it still receives its
                                        // attributes and is appended.
                                        XmlHelper.WriteAttribute(srcXmlDocument, column.ToString(), newColumnNode, "列序号");
                                        string lCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, column);
                                        XmlHelper.WriteAttribute(srcXmlDocument, lCode, newColumnNode, "列标识");
                                        // The cell label goes under the attribute name the table
                                        // configuration supplies; a null cell value gives an empty
                                        // label.
                                        XmlHelper.WriteAttribute(srcXmlDocument, columnInfo.Value?.Name ?? string.Empty, newColumnNode, tableValidate.AttributeNameInXml);
                                        rowNode.AppendChild(newColumnNode);
                                        column++;
                                    }
                                    // IsOr tables get one extra 列 per row after the data columns,
                                    // at the next column number. in_num resets when PId changes
                                    // and increments when Id changes; since tableValidate is fixed
                                    // per table, it is constant within a table. Example: tables
                                    // with (PId P, Id 1), (P, 1), (P, 2), (Q, 3) get 1, 1, 2, 1.
                                    if (tableValidate.IsOr == "true")
                                    {
                                        if (pId != tableValidate.PId)
                                        {
                                            in_num = 0;
                                        }
                                        pId = tableValidate.PId;
                                        if (id != tableValidate.Id)
                                        {
                                            in_num = in_num + 1;
                                        }
                                        id = tableValidate.Id;
                                        var newColumnNode = srcXmlDocument.CreateElement("列");
                                        XmlHelper.WriteNodeValue(newColumnNode, in_num.ToString());
                                        XmlHelper.WriteAttribute(srcXmlDocument, column.ToString(), newColumnNode, "列序号");
                                        string lCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, column);
                                        XmlHelper.WriteAttribute(srcXmlDocument, lCode, newColumnNode, "列标识");
                                        XmlHelper.WriteAttribute(srcXmlDocument, "主键", newColumnNode,tableValidate.AttributeNameInXml);
                                        rowNode.AppendChild(newColumnNode);
                                    }
                                }
                                // Rows are appended even when they carry no cells, leaving an
                                // element with only 序号 and 标识.
                                parentNode.AppendChild(rowNode);
                                orCodeRow++;
                            }
                        }
                        row++;
                    }
                    #endregion
                    // These paths start at a root named XML. Each 是否免费 cell gets a child 列 with
                    // fixed identifiers whose value is "0.2" when its sibling 费用不高于 reads exactly
                    // "正偏离/满足", and empty otherwise.
                    var rowListCharge = srcXmlDocument.SelectNodes("XML/商务文件/费用信息/列表/行/是否免费");
                    foreach (XmlNode item in rowListCharge)
                    {
                        var newColumnNode = srcXmlDocument.CreateElement("列");
                        XmlHelper.WriteAttribute(srcXmlDocument, "260001", newColumnNode, "列序号");
                        XmlHelper.WriteAttribute(srcXmlDocument, "260001A", newColumnNode, "列标识");
                        XmlHelper.WriteAttribute(srcXmlDocument, "主键", newColumnNode, "属性名称");
                        var moneyFree = item.SelectSingleNode("../费用不高于");
                        if (moneyFree != null && moneyFree.InnerText== "正偏离/满足")
                        {
                            XmlHelper.WriteNodeValue(newColumnNode, "0.2");
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(newColumnNode, "");
                        }
                        item.AppendChild(newColumnNode);
                    }
                    // Same treatment for the 费用不高于 cells, tested against their own text; the test
                    // runs before the child is appended, so the new 列 does not alter the text
                    // being compared.
                    var rowListCharge2 = srcXmlDocument.SelectNodes("XML/商务文件/费用信息/列表/行/费用不高于");
                    foreach (XmlNode item in rowListCharge2)
                    {
                        var newColumnNode = srcXmlDocument.CreateElement("列");
                        XmlHelper.WriteAttribute(srcXmlDocument, "260004", newColumnNode, "列序号");
                        XmlHelper.WriteAttribute(srcXmlDocument, "260004A", newColumnNode, "列标识");
                        XmlHelper.WriteAttribute(srcXmlDocument, "主键", newColumnNode, "属性名称");
                        var moneyFree = item;
                        if (moneyFree != null && moneyFree.InnerText == "正偏离/满足")
                        {
                            XmlHelper.WriteNodeValue(newColumnNode, "0.2");
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(newColumnNode, "");
                        }
                        item.AppendChild(newColumnNode);
                    }
                    #region 设置证章图

                    #region 水印图

                    // GetZzContent gets the project, its tables, a resource kind and two flags.
                    // Watermark and cachet are each fetched twice, differing only in the last
                    // flag, and the results go to the plain node and to its _带空格 counterpart.
                    var aa1 = Env_KcSj.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList,
                        "WaterMarkImages", true, true);
                    CheckAndGenerateUtil.SetXmlContent(srcXmlDocument, "电子文件/基础信息/系统-水印图片", aa1);

                    var aa2 = Env_KcSj.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList,
                        "WaterMarkImages", true, false);
                    CheckAndGenerateUtil.SetXmlContent(srcXmlDocument, "电子文件/基础信息/系统-水印图片_带空格", aa2);

                    #endregion

                    #region 印章图

                    var aa3 = Env_KcSj.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList,
                        "Cachet", false, true);
                    CheckAndGenerateUtil.SetXmlContent(srcXmlDocument, "电子文件/基础信息/系统-印章", aa3);

                    // Signature content is fetched once, with the same flags as the plain cachet,
                    // and has no _带空格 variant.
                    var aa5 = Env_KcSj.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList,
                        "Signature", false, true);
                    CheckAndGenerateUtil.SetXmlContent(srcXmlDocument, "电子文件/基础信息/系统-签章", aa5);

                    var aa4 = Env_KcSj.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList,
                        "Cachet", false, false);
                    CheckAndGenerateUtil.SetXmlContent(srcXmlDocument, "电子文件/基础信息/系统-印章_带空格", aa4);

                    #endregion

                    #endregion

                    #region 8.固化商务报价表
                    // The file name is built from the application base directory, a binFile
                    // subfolder and the ProjectID. The quotation string is computed even when the
                    // document has no XML/固化商务报价 node to receive it.
                    var _zzName = AppDomain.CurrentDomain.BaseDirectory + "\\binFile\\" + currentProjectInfo.ProjectID + "_zz.txt";
                    string prices = GenerateMunicipalBidderXml(currentProjectInfo, _zzName, validInfoList, xElementConfig, templateXmlPath);
                    var businessQuotationPrice = srcXmlDocument.SelectSingleNode("XML/固化商务报价");
                    if (businessQuotationPrice != null)
                    {
                        XmlHelper.WriteNodeValue(businessQuotationPrice, prices);
                    }
                    #endregion

                    #region 9.移动设备上传登记表
                    // The device nodes are set only when the DeviceInfo_GenerateCd110 item's value
                    // is exactly "True" (case-sensitive); each node is written only if it exists
                    // in the template.
                    if (currentProjectInfo.ProjectInfoList.Where(c => c.Id == "DeviceInfo_GenerateCd110")
                            .Select(c => c.Value).FirstOrDefault() == "True")
                    {
                        var MoveMACPermission = srcXmlDocument.SelectSingleNode("XML/MAC/MoveMAC/MoveMACPermission");
                        if (MoveMACPermission != null)
                        {
                            XmlHelper.WriteNodeValue(MoveMACPermission, "1");
                        }
                        var MoveMAC = srcXmlDocument.SelectSingleNode("XML/MAC/MoveMAC/MoveMAC");
                        if (MoveMAC != null)
                        {
                            XmlHelper.WriteNodeValue(MoveMAC, "点击保存时获取");
                        }
                    }
                    #endregion

                    #region 投标函密码信息
                    // For each 序列号 whose text lacks "8223", a 序列号_源 sibling that exists but is
                    // blank or whitespace receives "8223"; filled 序列号_源 nodes are left alone.
                    foreach (var element in srcXmlDocument.SelectNodes("XML/投标文件制作机验证信息/U盘序列号信息"))
                    {
                        var _node = ((XmlNode)element).SelectSingleNode("序列号");
                        var _node2 = ((XmlNode)element).SelectSingleNode("序列号_源");
                        if (_node != null)
                        {
                            if (!(_node.InnerText ?? "").Contains("8223"))
                            {
                                if (_node2 != null && string.IsNullOrWhiteSpace(_node2.InnerText))
                                {
                                    XmlHelper.WriteNodeValue(_node2, "8223");
                                }
                            }
                        }
                    }
                    #endregion
                    #region 清除控制信息
                    // When this node exists it is always emptied, then rebuilt with one 行 per
                    // attachment of Type "ElectronicCodeFile"; with no such attachments it stays
                    // empty.
                    var rootKZXX = srcXmlDocument.SelectSingleNode("XML/投标文件制作机验证信息/CACode信息");
                    if (rootKZXX != null)
                    {
                        rootKZXX.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            // num2 feeds 序号, the zero-padded 标识 and the cell0 value before
                            // incrementing, so the third file gets 序号 3, 标识 003 and cell0 3. Past
                            // 999 the 标识 has four digits.
                            var num2 = 1;
                            foreach (var attachmentFileInfo in currentProjectInfo.AttachmentFileInfoList.Where(c => c.Type == "ElectronicCodeFile"))
                            {
                                var eleRow = srcXmlDocument.CreateElement("行");
                                XmlHelper.WriteAttribute(srcXmlDocument, num2.ToString(), eleRow, "序号");
                                XmlHelper.WriteAttribute(srcXmlDocument, num2.ToString().PadLeft(3, '0'), eleRow, "标识");
                                var _node1 = srcXmlDocument.CreateElement("列");
                                XmlHelper.WriteAttribute(srcXmlDocument, "cell0", _node1, "列序号");
                                XmlHelper.WriteAttribute(srcXmlDocument, "cell0", _node1, "列标识");
                                XmlHelper.WriteAttribute(srcXmlDocument, "文件编号", _node1, "属性名称");
                                XmlHelper.WriteNodeValue(_node1, num2.ToString());
                                eleRow.AppendChild(_node1);
                                num2++;
                                _node1 = srcXmlDocument.CreateElement("列");
                                XmlHelper.WriteAttribute(srcXmlDocument, "cell1", _node1, "列序号");
                                XmlHelper.WriteAttribute(srcXmlDocument, "cell1", _node1, "列标识");
                                XmlHelper.WriteAttribute(srcXmlDocument, "文件名", _node1, "属性名称");
                                XmlHelper.WriteNodeValue(_node1, attachmentFileInfo.FileName);
                                eleRow.AppendChild(_node1);
                                _node1 = srcXmlDocument.CreateElement("列");
                                XmlHelper.WriteAttribute(srcXmlDocument, "cell2", _node1, "列序号");
                                XmlHelper.WriteAttribute(srcXmlDocument, "cell2", _node1, "列标识");
                                XmlHelper.WriteAttribute(srcXmlDocument, "文件类型", _node1, "属性名称");
                                XmlHelper.WriteNodeValue(_node1, "ElectronicCodeFile");
                                eleRow.AppendChild(_node1);
                                rootKZXX.AppendChild(eleRow);
                            }
                        }
                    }
                    #endregion
                    // The edited document overwrites destPath; FillProjectInfoXml then runs with
                    // the same path, after the save.
                    srcXmlDocument.Save(destPath);
                    FillProjectInfoXml(currentProjectInfo, destPath);
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log under the "55：" prefix while only its message
                // is returned to the caller.
                LogHelper.WriteLog("55：" + ex);
                errorMsg = ex.Message;
                return false;
            }

            return flag;
        }
    }
}
