/*
 * Fills a tender message XML file in place. GenerateFile loads the template at destPath and stamps
 * root attributes: entry version, the entry assembly's company, hardware identifiers and the
 * generation time. It writes project fields to their configured node paths, rebuilds
 * business-table rows under each table's body node, sets the cover, signature and expert nodes
 * from project fields and update-version comparisons, and saves back to destPath.
 * ExecuteGenerateNodeByAppXmlConfig builds a second document from the AppXmlConfig section, saves
 * it under Temp and returns its inner XML for the XmlProjCode node. Row and serial counters carry
 * across tables, and flags computed once from update versions steer several later branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.IDataService;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil;

namespace FileVerification.DataService.Areas.QuavoVel
{
    /// <summary>
    /// 生成报文服务
    /// </summary>
    public partial class DataGenerateService_QuavoVel : IDataGenerateService
    {
        /// <summary>
        /// 生成报文
        /// </summary>
        /// 
        /// <param name="errorMsg"></param>
        /// <param name="currentProjectInfo">项目</param>
        /// <param name="destPath">目标文件</param>
        /// <param name="xElementConfig">项目配置文件</param>
        /// <param name="validInfoList">校验数据集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]    //该属性的作用详见：https://docs.microsoft.com/zh-cn/dotnet/api/system.runtime.compilerservices.methodimploptions?view=netframework-4.5.1
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // result stays false until the document has been saved and 個別処理_ライフ has returned, so
            // the early return for a missing root reports false with an empty errorMsg.
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                // The whole load, edit and save runs inside one lock on obj, so calls that share
                // that object cannot interleave their reads and writes of destPath or of the Temp
                // file.
                lock (obj)
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // destPath is both source and destination: the template already at that path
                    // is edited in memory and written back to the same path at the end, and an
                    // exception before the save leaves the file untouched.
                    xmlDocument.Load(destPath);
                    XmlElement xmlElement = xmlDocument.DocumentElement;
                    if (xmlElement == null)
                    {
                        return result;
                    }


                    // EntryVersion from the project config is copied to the root only when present
                    // and non-empty; otherwise the root keeps whatever the template had.
                    var entryVersion = xElementConfig.Attribute("EntryVersion") == null ?
                                       "" : xElementConfig.Attribute("EntryVersion").Value;

                    var uploadSoftwareVendor = "";

                    // GetEntryAssembly can return null, for example when the process is started
                    // from unmanaged code, and an assembly may lack AssemblyCompanyAttribute; in
                    // both cases uploadSoftwareVendor stays empty but the attribute is still
                    // written below.
                    Assembly asm = Assembly.GetEntryAssembly();
                    if (asm != null)
                    {
                        var companyAttributes = asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (companyAttributes.Length > 0)
                        {
                            uploadSoftwareVendor = ((AssemblyCompanyAttribute)companyAttributes[0]).Company;
                        }
                    }



                    if (!string.IsNullOrEmpty(entryVersion))
                    {
                        xmlElement.SetAttribute("EntryVersion", entryVersion);
                    }

                    // The first attachment whose FileName contains "token" (case-sensitive) is
                    // taken, and any later match is ignored.
                    var attachmentFileInfo = currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(p => p.FileName.Contains("token"));

                    if (attachmentFileInfo != null)     //生成报文时，赋值 上传系统对应的ca版本号 entryVersion
                    {
                        // The path is plain string concatenation, so AttachmentDir and
                        // RelativePath must between them supply the directory separator.
                        var attachmentFilePath = currentProjectInfo.AttachmentDir + attachmentFileInfo.RelativePath;

                        if (File.Exists(attachmentFilePath))
                        {
                            // Sets the lowercase entryVersion attribute, which is separate from
                            // EntryVersion above; this lowercase value is the one read back and
                            // passed to 個別処理_ライフ after saving. When the token file is missing, the
                            // attribute keeps its template value.
                            var caVersion = XmlHelper.GetXmlAttributeValue(XElement.Load(attachmentFilePath), "tokenVer");
                            xmlElement.SetAttribute("entryVersion", caVersion);
                        }

                    }


                    xmlElement.SetAttribute("uploadSoftwareVendor", uploadSoftwareVendor);
                    // Hardware identifiers pass through XmlHelper.FormartXmlSpecString before they
                    // are stored as root attributes.
                    xmlElement.SetAttribute("cpuSn", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    xmlElement.SetAttribute("macAddr", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    xmlElement.SetAttribute("hardDiskSn", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // generateTime uses the local clock in 24-hour format.
                    xmlElement.SetAttribute("generateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // Each project field is matched to its check item by TableName, FieldName and
                    // IdNumber together. Fields with no match, items marked "是" in IsEvaluate and
                    // items without XmlNodePath are skipped. The target node is located or created
                    // through XmlHelper.MakeXPath, and a null result skips the field.
                    foreach (var baseInfo in currentProjectInfo.ProjectInfoList) //开标一览表字段
                    {
                        var thisValid = validInfoList.FirstOrDefault(p => p.TableName == baseInfo.TableName && p.FieldName == baseInfo.FieldName && p.IdNumber == baseInfo.IdNumber);
                        if (thisValid == null || thisValid.IsEvaluate == "是")  //增加评标字段的过滤
                        {
                            continue;
                        }
                        var nodePath = thisValid.XmlNodePath;
                        if (string.IsNullOrEmpty(nodePath)) continue;
                        XmlNode envelopeNode = XmlHelper.MakeXPath(xmlDocument, null, nodePath);

                        if (envelopeNode != null)
                        {
                            // The order of the tests below matters: a hidden EnroleClerk field is
                            // written raw before the LinkID filter can drop it.
                            if (baseInfo.IsHide && baseInfo.WordFieldName == ValidateMarkConst.EnroleClerk)
                            {
                                XmlHelper.WriteNodeValue(envelopeNode, baseInfo.Value);
                                continue;
                            }

                            // For a linked item, a hidden field is dropped unless the item is
                            // "数值型" and not stored in "单价形式"; such a hidden numeric field falls
                            // through to normal writing.
                            if (!string.IsNullOrEmpty(thisValid.LinkID))
                            {
                                if (baseInfo.IsHide && (thisValid.Type != "数值型" || thisValid.XmlSaveType == "单价形式"))
                                {
                                    continue;
                                }
                            }

                            // An empty value is written as-is, which empties the node. The
                            // DqEntryVersion field is the exception and goes on to the type checks
                            // below.
                            if (string.IsNullOrEmpty(baseInfo.Value) && thisValid.WordFieldName != ValidateMarkConst.DqEntryVersion)
                            {

                                XmlHelper.WriteNodeValue(envelopeNode, baseInfo.Value);

                                continue;
                            }

                            // Any Type containing "日期" is reformatted: exactly "日期" gives
                            // yyyy-MM-dd, and any other date type gives yyyy-MM-dd HH:mm:ss.
                            // Convert.ToDateTime parses with the current culture.
                            if (thisValid.Type.Contains("日期"))
                            {
                                if (thisValid.Type == "日期")
                                {
                                    XmlHelper.WriteNodeValue(envelopeNode, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(envelopeNode, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                                }

                                continue;
                            }

                            // CbjjDrawType values are mapped to their Contact counterparts. An
                            // unrecognized value falls back to CbjjNotMemphasisContact, the same
                            // result as CbjjNotMemphasis.
                            if (thisValid.WordFieldName == ValidateMarkConst.CbjjDrawType)
                            {
                                var envelopeValue = ValidateMarkConst.CbjjNotMemphasisContact;
                                switch (baseInfo.Value)
                                {
                                    case ValidateMarkConst.CbjjNotMemphasis:
                                        envelopeValue = ValidateMarkConst.CbjjNotMemphasisContact;
                                        break;
                                    case ValidateMarkConst.Cbjjprojmanager:
                                        envelopeValue = ValidateMarkConst.CbjjprojmanagerContact;
                                        break;
                                    case ValidateMarkConst.Cbjjprojmember:
                                        envelopeValue = ValidateMarkConst.CbjjprojmemberContact;
                                        break;
                                    default:
                                        break;
                                }

                                XmlHelper.WriteNodeValue(envelopeNode, envelopeValue);
                                continue;
                            }

                            XmlHelper.WriteNodeValue(envelopeNode, baseInfo.Value);
                        }
                    }

                    // State shared across the table loop: serialIndex, preRc and preDate drive the
                    // serial numbers of IsOr rows; clearedBodyPaths records the body nodes already
                    // emptied; innerCnt and lastTableCode drive row numbering.
                    int serialIndex = 0;
                    string preRc = "";
                    string preDate = "";
                    List<string> clearedBodyPaths = new List<string>();
                    int innerCnt = 1;
                    string lastTableCode = "";
                    foreach (ProjectTable tableInfo in currentProjectInfo.ProjectTableList) //业务表字段
                    {
                        // The config's BusinessTable is matched by TableName. A table with no
                        // match, or with no non-empty XmlBodyPath, contributes no rows.
                        var thisTable = xElementConfig.Elements("BusinessTables").Elements("BusinessTable").FirstOrDefault(p => p.Attribute("TableName").Value == tableInfo.Name);

                        if (thisTable != null && thisTable.Attribute("XmlBodyPath") != null && !string.IsNullOrEmpty(thisTable.Attribute("XmlBodyPath").Value))
                        {
                            string bodyPath = thisTable.Attribute("XmlBodyPath").Value;
                            // XmlBodyPath is evaluated against the whole document, so it may point
                            // anywhere, not only under the root.
                            XmlNode bodyNode = xmlDocument.SelectSingleNode(bodyPath);
                            if (bodyNode == null)
                            {
                                // When the body path is absent, an element named after the table
                                // is created under the root to hold the rows.
                                bodyNode = xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateElement(tableInfo.Name));
                            }

                            // Each body node is emptied only the first time its path is seen.
                            // Several tables sharing one XmlBodyPath therefore append their rows
                            // to the same node instead of wiping each other's rows.
                            if (!clearedBodyPaths.Contains(bodyPath))
                            {
                                bodyNode.InnerXml = "";
                                clearedBodyPaths.Add(bodyPath);
                            }

                            // Row numbering restarts at 1 for each table unless this table is IsOr
                            // and has the same Code as the previous table. Example: two
                            // consecutive IsOr tables with Code A holding 2 and 3 rows are
                            // numbered 1-2 and 3-5.
                            if (!tableInfo.IsOr || lastTableCode != tableInfo.Code)
                            {
                                innerCnt = 1;
                            }
                            lastTableCode = tableInfo.Code;

                            if (tableInfo.TabRows != null) //表格项内容
                            {
                                foreach (ProjectSpecializedRowInfo rowInfo in tableInfo.TabRows) //行
                                {
                                    // The row definition is looked up by table name for every row,
                                    // so all rows of one table share the same XmlRowName, Code,
                                    // IsOr, Id, PId and AttributeNameInXml.
                                    TableValidate rowValidate = validTableList.FirstOrDefault(p => p.Name == tableInfo.Name);
                                    XmlNode rowNode = xmlDocument.CreateElement(rowValidate.XmlRowName);
                                    // Each row gets RowNumber from innerCnt and RowPosCode from
                                    // CheckAndGenerateUtil.GetJGCode of the same counter.
                                    XmlHelper.WriteAttribute(xmlDocument, innerCnt.ToString(), rowNode, ValidateMarkConst.RowNumber);
                                    var rowCode = CheckAndGenerateUtil.GetJGCode(innerCnt);
                                    XmlHelper.WriteAttribute(xmlDocument, rowCode, rowNode, ValidateMarkConst.RowPosCode);

                                    if (rowInfo.TabRows != null)
                                    {
                                        // columnIndex restarts at 1 for every row.
                                        int columnIndex = 1;
                                        foreach (var columnInfo in rowInfo.TabRows) //列
                                        {
                                            //匹配验证规则
                                            ValidateInfo columnValid = validInfoList.FirstOrDefault(p => p.ColumnName == columnInfo.Key);
                                            // A column is matched by ColumnName against all check
                                            // items, and the first match wins. Hidden items and
                                            // items without XmlNodePath produce no element.
                                            // Because columnIndex advances only after these tests,
                                            // skipped columns leave no gaps in the Number
                                            // attributes.
                                            if (columnValid == null || columnValid.IsHide == true)
                                            {
                                                continue;
                                            }

                                            var columnNodeName = columnValid.XmlNodePath;
                                            if (string.IsNullOrEmpty(columnNodeName)) continue;

                                            XmlNode columnNode = xmlDocument.CreateElement(columnNodeName);

                                            // "数值型" columns are stored as the True or False
                                            // constants. True only when the value is "是"; null or
                                            // any other text gives False.
                                            if (columnValid.TypeInword == "数值型")
                                            {
                                                var isChecked = columnInfo.Value != null
                                                          && !string.IsNullOrEmpty(columnInfo.Value.Value)
                                                          && columnInfo.Value.Value.ToLower() == "是";
                                                XmlHelper.WriteNodeValue(columnNode, isChecked ? ValidateMarkConst.True : ValidateMarkConst.False);
                                            }
                                            else if (tableInfo.IsOr && columnValid.Identity == "是")
                                            {
                                                // In an IsOr table, an identity column takes the
                                                // running row number instead of its own value.
                                                XmlHelper.WriteNodeValue(columnNode, innerCnt.ToString());
                                            }
                                            else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                            {
                                                // Each date type is reformatted only when
                                                // DateTime.TryParse succeeds; unparsable text falls
                                                // through to the last branch and is written
                                                // unchanged.
                                                if (columnValid.Type == "日期" && DateTime.TryParse(columnInfo.Value.Value, out DateTime parsedDate))
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, parsedDate.ToString("yyyy-MM-dd"));
                                                }
                                                else if (columnValid.Type == ValidateMarkConst.DateMinuteContact && DateTime.TryParse(columnInfo.Value.Value, out DateTime parsedMinute))
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, parsedMinute.ToString("yyyy-MM-dd HH:mm"));
                                                }
                                                else if (columnValid.Type == ValidateMarkConst.DateFullContact && DateTime.TryParse(columnInfo.Value.Value, out DateTime parsedFull))
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, parsedFull.ToString("yyyy-MM-dd HH:mm:ss"));
                                                }
                                                else
                                                {
                                                    XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                                }
                                            }
                                            // Attributes are added even when the value is null or
                                            // empty, so the element still appears, empty, in the
                                            // row. Number is the 1-based position among emitted
                                            // columns, and PosCode comes from GetColumnCode of the
                                            // row code and that position.
                                            XmlHelper.WriteAttribute(xmlDocument, columnIndex.ToString(), columnNode, ValidateMarkConst.Number);
                                            var columnCode = CheckAndGenerateUtil.GetColumnCode(rowValidate.Code, columnIndex);
                                            XmlHelper.WriteAttribute(xmlDocument, columnCode, columnNode, ValidateMarkConst.PosCode);
                                            // The attribute named by AttributeNameInXml holds the
                                            // column's Name, or an empty string when the value
                                            // object is null.
                                            XmlHelper.WriteAttribute(xmlDocument, columnInfo.Value?.Name ?? string.Empty, columnNode, rowValidate.AttributeNameInXml);
                                            rowNode.AppendChild(columnNode);
                                            columnIndex++;
                                        }

                                        // serialIndex resets when PId changes and increases when
                                        // Id changes. The reset is tested before the increment, so
                                        // the first table under a new PId gets 1. Example:
                                        // consecutive tables with (Id, PId) of (1, P), (2, P) and
                                        // (3, Q) get serials 1, 2 and 1, and every row of a table
                                        // repeats its table's serial.
                                        if (rowValidate.IsOr == "是")
                                        {
                                            if (preDate != rowValidate.PId)
                                            {
                                                serialIndex = 0;
                                            }

                                            preDate = rowValidate.PId;

                                            if (preRc != rowValidate.Id)
                                            {
                                                serialIndex++;
                                            }

                                            preRc = rowValidate.Id;

                                            XmlNode serialNode = xmlDocument.CreateElement(ValidateMarkConst.SerialNumber);
                                            XmlHelper.WriteNodeValue(serialNode, serialIndex.ToString());
                                            // The serial element takes the position right after
                                            // the last emitted column, so its Number and PosCode
                                            // continue the row's column sequence.
                                            XmlHelper.WriteAttribute(xmlDocument, columnIndex.ToString(), serialNode, ValidateMarkConst.Number);
                                            var serialCode = CheckAndGenerateUtil.GetColumnCode(rowValidate.Code, columnIndex);
                                            XmlHelper.WriteAttribute(xmlDocument, serialCode, serialNode, ValidateMarkConst.PosCode);
                                            XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.AttN, serialNode, rowValidate.AttributeNameInXml);
                                            rowNode.AppendChild(serialNode);
                                        }
                                    }

                                    // A row is appended, and innerCnt advanced, even when it has
                                    // no column data.
                                    bodyNode.AppendChild(rowNode);
                                    innerCnt++;
                                }
                            }
                        }
                    }

                    // This flag, from comparing ConfigUpdateVersion with "zxxmqd", steers the
                    // ProMSign text, the signer section of the GenHideHH content and FlagValue
                    // below.
                    bool isMPZxxmqdqd = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "zxxmqd", true);

                    // Each node matched by xmlItem gets a new SerialNumber child with fixed
                    // Number, PosCode and AttInXml attributes. Its text is ItemValue only when the
                    // XmlSxName child reads exactly ItemName; otherwise it is empty.
                    var zitemNodeList = xmlDocument.SelectNodes(ValidateMarkConst.xmlItem); //专事项描述节点

                    foreach (XmlNode item in zitemNodeList)
                    {
                        XmlElement serialElement = xmlDocument.CreateElement(ValidateMarkConst.SerialNumber);
                        XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BY, serialElement, ValidateMarkConst.Number);
                        XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.Pos, serialElement, ValidateMarkConst.PosCode);
                        XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.ItemV, serialElement, ValidateMarkConst.AttInXml);
                        var itemNameNode = item.SelectSingleNode(ValidateMarkConst.XmlSxName);
                        if (itemNameNode != null && itemNameNode.InnerText == ValidateMarkConst.ItemName)
                        {
                            XmlHelper.WriteNodeValue(serialElement, ValidateMarkConst.ItemValue);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(serialElement, string.Empty);
                        }

                        item.AppendChild(serialElement);
                    }

                    // The Ly content from Env_QuavoVel.GetZzContent is written to LyNode before
                    // ProMSign is decided.
                    var isLyqd = Env_QuavoVel.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, Fve_Auth_QuavoVel_ProjectNumber_Name.Ly, true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDocument, ValidateMarkConst.LyNode, isLyqd);
                    // Only an explicit "否" for the Ly field takes the fixed ProMSign text, new or
                    // old depending on isMPZxxmqdqd. Any other value, including a missing field,
                    // fills ProMSign from the Zszbxx content.
                    if (currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Ly).Select(p => p.Value).FirstOrDefault() == "否")
                    {
                        var zxmNodeList = xmlDocument.SelectSingleNode(ValidateMarkConst.ProMSign); //专项目经理签字节点
                        if (zxmNodeList != null)
                        {
                            if (isMPZxxmqdqd)
                            {
                                XmlHelper.WriteNodeValue(zxmNodeList, ValidateMarkConst.ProMSignNew);
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(zxmNodeList, ValidateMarkConst.ProMSignOld);
                            }
                        }
                    }
                    else
                    {
                        var thisZszbxx = Env_QuavoVel.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, Fve_Auth_QuavoVel_ProjectNumber_Name.Zszbxx, false);
                        CheckAndGenerateUtil.SetXmlContent(xmlDocument, ValidateMarkConst.ProMSign, thisZszbxx);
                    }

                    var genHideTlhhNode = xmlDocument.SelectSingleNode(ValidateMarkConst.GenHideHH);

                    // Used only to choose FlagValue below.
                    bool equal17333 = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "zjsZgys", false);//当前版本更新序号等于17333   

                    // hasWrite only checks that a Gx field exists, not what its value is.
                    bool hasWrite = currentProjectInfo.ProjectInfoList.Any(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Gx);

                    if (genHideTlhhNode != null)
                    {
                        // A field absent from ProjectInfoList gives null, which concatenates as
                        // empty text in the markup below.
                        var drHide = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Tl).Select(p => p.Value).FirstOrDefault();
                        var drWrite = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Gx).Select(p => p.Value).FirstOrDefault();
                        var drSign = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Qm).Select(p => p.Value).FirstOrDefault();
                        var stamp = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.CompilerStamp).Select(p => p.Value).FirstOrDefault();
                        var drWriteYdys = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Ydys).Select(p => p.Value).FirstOrDefault();
                        var drPage = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Page).Select(p => p.Value).FirstOrDefault();
                        // The content is assembled as markup text from constants. The write part
                        // depends on drWrite, then drSign, then stamp, and a null or empty
                        // drWriteYdys or drPage becomes "/".
                        var gensecondPage = ""
                            + "<generate>"
                            + "<hide>" + drHide + "</hide>"
                            + "<write>";
                        // Example: with drWrite and drSign both True and stamp equal to XuHao, the
                        // result is GenWriteYes, GenSignYes, GenOrSymbol. When drWrite is not
                        // True, only GenNoSymbol is added and drSign and stamp are ignored.
                        if (drWrite == ValidateMarkConst.True)
                        {
                            gensecondPage += ValidateMarkConst.GenWriteYes;
                            if (drSign == ValidateMarkConst.True)
                            {
                                gensecondPage += ValidateMarkConst.GenSignYes;
                                if (stamp == Fve_Auth_QuavoVel_ProjectNumber_Name.XuHao)
                                {
                                    gensecondPage += ValidateMarkConst.GenOrSymbol;
                                }
                                else
                                {
                                    gensecondPage = gensecondPage + ValidateMarkConst.GenYesSymbol2 + (string.IsNullOrEmpty(drWriteYdys) ? "/" : drWriteYdys) + ValidateMarkConst.GenSymbol;
                                }
                            }
                            else
                            {
                                gensecondPage += ValidateMarkConst.GenSignNo;
                            }
                        }
                        else
                        {
                            gensecondPage += ValidateMarkConst.GenNoSymbol;
                        }

                        // The signer section and GenPageStart are used only when isMPZxxmqdqd is
                        // set and no Gx field exists; otherwise the page number follows GenAll.
                        // Both paths end with GenPageEnd.
                        if (isMPZxxmqdqd && !hasWrite)
                        {
                            if (currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Qd).Select(p => p.Value).FirstOrDefault() == ValidateMarkConst.True)
                            {
                                var drSigner = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.QdName).Select(p => p.Value).FirstOrDefault();
                                gensecondPage = gensecondPage + ValidateMarkConst.GenSignerStart + drSigner + ValidateMarkConst.GenSignerEnd;
                            }
                            else
                            {
                                gensecondPage += ValidateMarkConst.GenSignerNone;
                            }
                            gensecondPage = gensecondPage + ValidateMarkConst.GenPageStart + (string.IsNullOrEmpty(drPage) ? "/" : drPage) + ValidateMarkConst.GenPageEnd;
                        }
                        else
                        {
                            gensecondPage = gensecondPage + ValidateMarkConst.GenAll + (string.IsNullOrEmpty(drPage) ? "/" : drPage) + ValidateMarkConst.GenPageEnd;
                        }
                        XmlHelper.WriteNodeValue(genHideTlhhNode, gensecondPage);
                    }

                    // The AppXmlConfig document goes to a per-project file under Temp in the
                    // application base directory, so repeated runs for one ProjectID overwrite it.
                    // Its inner XML is placed in the XmlProjCode node only when that node exists.
                    var generatePath = System.AppDomain.CurrentDomain.BaseDirectory + "Temp/GenerateXML_QuavoVel_" + currentProjectInfo.ProjectID + ".xml";
                    var generateXmlContent = ExecuteGenerateNodeByAppXmlConfig(currentProjectInfo, generatePath, validInfoList, xElementConfig, templateXmlPath);//获取生成报文模板appXmlconfig中配置的带特殊需求的报文
                    var xmlProjCode = xmlDocument.SelectSingleNode(ValidateMarkConst.XmlProjCode);
                    if (xmlProjCode != null)
                    {
                        XmlHelper.WriteNodeValue(xmlProjCode, generateXmlContent);
                    }
                    //------------------文件二、文件三生成时“是否专家遴选”赋值----
                    var sfzjly = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == ValidateMarkConst.JudgeFilterExpert).Select(p => p.Value).FirstOrDefault();
                    var FlagValue = "";
                    // FlagValue priority: isMPZxxmqdqd wins; otherwise a false equal17333 gives
                    // the old value, and anything else gives the normal one.
                    if (isMPZxxmqdqd)
                    {
                        FlagValue = ValidateMarkConst.WCFG_RJ;
                    }
                    else if (!equal17333)
                    {
                        FlagValue = ValidateMarkConst.WCOld_RJ;
                    }
                    else
                        FlagValue = ValidateMarkConst.WC_RJ;//正常流程

                    var expertPairNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertPairNode);
                    var expertType = "";
                    var expertTypeNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertTypeNode);
                    XmlNode expertNode;
                    // Every listed case writes its text to JudgeExpertNode and FlagValue to
                    // SignatureZbPage. Only B and E also write the pair node, and only B, E, G and
                    // H set expertType. A value matching no case, including null, writes neither
                    // node.
                    switch (sfzjly)
                    {
                        case ValidateMarkConst.JudgeExpertA:
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertNode);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, ValidateMarkConst.JudgeExpertTextA);
                            }
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.SignatureZbPage);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, FlagValue);
                            }
                            break;
                        case ValidateMarkConst.JudgeExpertB:
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertNode);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, ValidateMarkConst.JudgeExpertTextB);
                            }
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.SignatureZbPage);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, FlagValue);
                            }
                            if (expertPairNode != null)
                            {
                                // Case B stores the JudgeExpertA constant as its pair value.
                                XmlHelper.WriteNodeValue(expertPairNode, ValidateMarkConst.JudgeExpertA);
                            }
                            expertType = ValidateMarkConst.JudgeExpertB;
                            break;
                        case ValidateMarkConst.JudgeExpertC:
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertNode);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, ValidateMarkConst.JudgeExpertTextC);
                            }
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.SignatureZbPage);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, FlagValue);
                            }
                            break;
                        case ValidateMarkConst.JudgeExpertD:
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertNode);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, ValidateMarkConst.JudgeExpertTextD);
                            }
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.SignatureZbPage);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, FlagValue);
                            }
                            break;
                        case ValidateMarkConst.JudgeExpertE:
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertNode);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, ValidateMarkConst.JudgeExpertTextE);
                            }
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.SignatureZbPage);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, FlagValue);
                            }
                            if (expertPairNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertPairNode, ValidateMarkConst.JudgeExpertPairE);
                            }
                            expertType = ValidateMarkConst.JudgeExpertE;
                            break;
                        case ValidateMarkConst.JudgeExpertF:
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertNode);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, ValidateMarkConst.JudgeExpertTextF);
                            }
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.SignatureZbPage);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, FlagValue);
                            }
                            break;
                        case ValidateMarkConst.JudgeExpertG:
                        case ValidateMarkConst.JudgeExpertH:
                            // G and H share the text JudgeExpertTextG, and both record
                            // JudgeExpertH as the type.
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.JudgeExpertNode);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, ValidateMarkConst.JudgeExpertTextG);
                            }
                            expertNode = xmlDocument.SelectSingleNode(ValidateMarkConst.SignatureZbPage);
                            if (expertNode != null)
                            {
                                XmlHelper.WriteNodeValue(expertNode, FlagValue);
                            }
                            expertType = ValidateMarkConst.JudgeExpertH;
                            break;
                    }

                    // expertType is written whenever the node exists, so cases A, C, D and F and
                    // unmatched values store an empty type.
                    if (expertTypeNode != null)
                    {
                        XmlHelper.WriteNodeValue(expertTypeNode, expertType);
                    }

                    var agreeNode = xmlDocument.SelectSingleNode(ValidateMarkConst.AgreeNode);
                    if (agreeNode != null)
                    {
                        var agreeValue = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == Fve_Auth_QuavoVel_ProjectNumber_Name.Agree).Select(p => p.Value).FirstOrDefault();
                        // Only the two known values are written; any other value leaves the node's
                        // template content.
                        if (agreeValue == ValidateMarkConst.AgreeYes)
                        {
                            XmlHelper.WriteNodeValue(agreeNode, ValidateMarkConst.AgreeYes);
                        }
                        else if (agreeValue == ValidateMarkConst.AgreeNo)
                        {
                            XmlHelper.WriteNodeValue(agreeNode, ValidateMarkConst.AgreeNo);
                        }
                    }

                    var generatetbsNode = xmlDocument.SelectSingleNode(ValidateMarkConst.GenerateTbs);

                    if (generatetbsNode != null)
                    {
                        // The attachment list is rebuilt from scratch on each run. Only
                        // attachments with IsContain appear, numbered consecutively from 1.
                        generatetbsNode.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            var fileIndex = 1;

                            foreach (var item in currentProjectInfo.AttachmentFileInfoList.Where(p => p.IsContain))
                            {
                                XmlNode addNode = xmlDocument.CreateElement(ValidateMarkConst.GenerateTb);
                                XmlHelper.WriteAttribute(xmlDocument, fileIndex.ToString(), addNode, ValidateMarkConst.RowNumber);
                                // RowPosCode is the index left-padded to three digits: 7 becomes
                                // "007", while 1000 stays "1000".
                                XmlHelper.WriteAttribute(xmlDocument, fileIndex.ToString().PadLeft(3, '0'), addNode, ValidateMarkConst.RowPosCode);

                                XmlNode itemNode = xmlDocument.CreateElement(ValidateMarkConst.SerialNumber);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseSn, itemNode, ValidateMarkConst.Number);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseSnCode, itemNode, ValidateMarkConst.PosCode);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseFnc, itemNode, ValidateMarkConst.AttInXml);
                                XmlHelper.WriteNodeValue(itemNode, fileIndex.ToString());

                                addNode.AppendChild(itemNode);

                                // fileIndex advances after the first child. The next two children
                                // do not read it, so the row keeps its own number.
                                fileIndex++;



                                itemNode = xmlDocument.CreateElement(ValidateMarkConst.SerialNumber);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseNm, itemNode, ValidateMarkConst.Number);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseNmCode, itemNode, ValidateMarkConst.PosCode);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseSame, itemNode, ValidateMarkConst.AttInXml);
                                XmlHelper.WriteNodeValue(itemNode, item.FileName);

                                addNode.AppendChild(itemNode);

                                itemNode = xmlDocument.CreateElement(ValidateMarkConst.SerialNumber);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseAttach, itemNode, ValidateMarkConst.Number);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseAttachCode, itemNode, ValidateMarkConst.PosCode);
                                XmlHelper.WriteAttribute(xmlDocument, ValidateMarkConst.BaseMain, itemNode, ValidateMarkConst.AttInXml);
                                XmlHelper.WriteNodeValue(itemNode, ValidateMarkConst.BaseAdd);

                                addNode.AppendChild(itemNode);

                                generatetbsNode.AppendChild(addNode);


                            }
                        }
                    }

                    // Each review-result node under //tenderDoc/cover is emptied and refilled only
                    // when sfzjly is JudgeExpertH. Case G shares the switch branch with H but
                    // leaves these nodes empty.
                    var zgscNode = xmlDocument.SelectSingleNode("//tenderDoc/cover/" + ValidateMarkConst.ComQualificationnReviewResult + "");
                    if (zgscNode != null)
                    {
                        zgscNode.InnerXml = string.Empty;
                        if (sfzjly == ValidateMarkConst.JudgeExpertH)
                        {
                            XmlHelper.WriteNodeValue(zgscNode, ValidateMarkConst.ResultContentA);
                        }
                    }
                    var zgpsscNode = xmlDocument.SelectSingleNode("//tenderDoc/cover/" + ValidateMarkConst.QualificationReviewNode + "");
                    if (zgpsscNode != null)
                    {
                        zgpsscNode.InnerXml = string.Empty;
                        if (sfzjly == ValidateMarkConst.JudgeExpertH)
                        {
                            XmlHelper.WriteNodeValue(zgpsscNode, ValidateMarkConst.ResultContentA);
                        }
                    }
                    var fhxsNode = xmlDocument.SelectSingleNode("//tenderDoc/cover/" + ValidateMarkConst.ConformityReviewResults + "");
                    if (fhxsNode != null)
                    {
                        fhxsNode.InnerXml = string.Empty;
                        if (sfzjly == ValidateMarkConst.JudgeExpertH)
                        {
                            XmlHelper.WriteNodeValue(fhxsNode, ValidateMarkConst.COnformityReviewA);
                        }
                    }
                    var fhxscNode = xmlDocument.SelectSingleNode("//tenderDoc/cover/" + ValidateMarkConst.ConformityReviewConformity + "");
                    if (fhxscNode != null)
                    {
                        fhxscNode.InnerXml = string.Empty;
                        if (sfzjly == ValidateMarkConst.JudgeExpertH)
                        {
                            XmlHelper.WriteNodeValue(fhxscNode, ValidateMarkConst.ConformityReviewConformityA);
                        }
                    }
                    // The review remark works the other way: it is emptied for every value except
                    // JudgeExpertH, which keeps the template text.
                    var reviewRemarkNode = xmlDocument.SelectSingleNode("//tenderDoc/cover/" + ValidateMarkConst.ReviewRemark + "");
                    if (reviewRemarkNode != null && sfzjly != ValidateMarkConst.JudgeExpertH)
                    {
                        reviewRemarkNode.InnerXml = string.Empty;
                    }

                    // 個別処理_ライフ runs after the save and receives the root's lowercase entryVersion.
                    // If it throws, the method returns false even though destPath has already been
                    // rewritten.
                    xmlDocument.Save(destPath);
                    //将报文输出固定目录
                    個別処理_ライフ(currentProjectInfo, destPath, XmlHelper.GetXmlAttributeValue(xmlElement, "entryVersion"));
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure above ends here, including load or parse errors. The full exception
                // text goes to the log, errorMsg gets only its Message, and edits not yet saved
                // are discarded.
                LogHelper.WriteLog("生成报文异常，异常信息：" + ex?.ToString());
                errorMsg = ex.Message;
                return false;
            }
            return result;
        }

        /// <summary>
        /// 获取生成报文模板appXmlconfig中配置的带特殊需求的报文：项目配置的 AppXmlConfig 下每个 Node
        /// 以 XmlNodePath 为报文节点、以 WordFieldName 取项目字段值。报文存于 generatePath，返回其文本；
        /// 配置中没有 AppXmlConfig 时返回空串。
        /// </summary>
        private string ExecuteGenerateNodeByAppXmlConfig(BidderFileInfo currentProjectInfo, string generatePath, ThreadSafeObservableCollection<ValidateInfo> validInfoList, XElement xElementConfig, string templateXmlPath)
        {
            // Both the config and validInfoList are read null-safely. A missing AppXmlConfig
            // returns empty without creating or touching generatePath.
            var appXmlConfig = xElementConfig?.Element("AppXmlConfig");
            if (appXmlConfig == null)
            {
                return string.Empty;
            }
            XmlDocument doc = new XmlDocument();
            // Nodes are handled in config order, and each one writes one value into the shared
            // document.
            foreach (var nodeConfig in appXmlConfig.Elements("Node"))
            {
                string wordFieldName = XmlHelper.GetXmlAttributeValue(nodeConfig, "WordFieldName");
                // Without its own path a node takes the XmlNodePath of the matching check item.
                string nodePath = XmlHelper.GetXmlAttributeValue(nodeConfig, "XmlNodePath");
                if (string.IsNullOrEmpty(nodePath))
                {
                    nodePath = validInfoList?.Where(v => v.WordFieldName == wordFieldName).Select(v => v.XmlNodePath).FirstOrDefault();
                }
                if (string.IsNullOrEmpty(nodePath))
                {
                    continue;
                }
                // The value comes from the first project field with the same WordFieldName; a
                // missing field writes an empty string.
                string value = currentProjectInfo.ProjectInfoList.Where(p => p.WordFieldName == wordFieldName).Select(p => p.Value).FirstOrDefault();
                // The path's first step names the root, as in the template's XmlNodePath values.
                if (doc.DocumentElement == null)
                {
                    // Example: "/tenderDoc/cover/x" yields the root "tenderDoc". Only the first
                    // usable path creates the root, and later paths are resolved by MakeXPath
                    // against the existing document.
                    doc.AppendChild(doc.CreateElement(nodePath.Trim('/').Split('/')[0]));
                }
                XmlHelper.WriteNodeValue(XmlHelper.MakeXPath(doc, null, nodePath), value ?? "");
            }
            // When no Node yields a path, nothing is saved and empty text is returned.
            if (doc.DocumentElement == null)
            {
                return string.Empty;
            }
            // CreateDirectory does nothing when Temp already exists; on a first run it ensures
            // that Save has a folder to write into.
            Directory.CreateDirectory(Path.GetDirectoryName(generatePath));
            doc.Save(generatePath);
            // InnerXml leaves out the root element itself, so the caller receives only its
            // children.
            return doc.DocumentElement.InnerXml;
        }
    }
}
