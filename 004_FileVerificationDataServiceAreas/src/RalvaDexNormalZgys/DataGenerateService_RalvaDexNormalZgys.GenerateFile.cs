/*
 * Fills an XML file that already exists at destPath with the data of one project, in place, and
 * saves it back. Under a shared lock it loads the document and stamps header attributes on the
 * root. It hands project-info nodes and tables to CheckAndGenerateUtil, then builds the signature,
 * general-text, indicator and technical-feature sections from currentProjectInfo, whose
 * ProjectInfoList serves as a lookup table keyed by FileCode. The file is saved only after every
 * section is written, and FillProjectInfo runs only after the save. Any exception is logged and
 * becomes a false result, with the exception message in errorMsg.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.RalvaDexNormalZgys
{
    public partial class DataGenerateService_RalvaDexNormalZgys : IDataGenerateService
    {
        /**
        * 功    能：生成xml文件
        * 参    数：errorMsg错误信息，currentProjectInfo投标人文件单个项目信息，destPath目标生成Xml路径,xElementConfig生成标准配置，validInfoList验证结果集合，validTableList验证结果集合， bunchInfo 标段信息
        * 返 回 值：成功状态
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // result stays false until both the save and FillProjectInfo finish. The early return
            // for a missing root element gives false while errorMsg is still empty, so callers
            // cannot rely on errorMsg alone to detect failure.
            var result = false;
            errorMsg = string.Empty;
            try
            {
                // lckData belongs to the wider partial class. Holding it through load, edit and
                // save stops two calls that share the lock from interleaving reads and writes of
                // the file. The lock is released on the early return and also when an exception
                // leaves the block.
                lock (lckData)
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // The target must already exist and be well-formed XML. A missing or malformed
                    // file throws here. The catch below turns that into false plus the exception
                    // message, and the file stays untouched.
                    xmlDocument.Load(destPath);
                    var currentNode = xmlDocument.DocumentElement;
                    if (currentNode == null)
                    {
                        return result;
                    }

                    //生成公共信息到标标签属性
                    var clientName = xElementConfig.Attribute("title") == null ? "" : xElementConfig.Attribute("title").Value;
                    // A missing or empty title attribute leaves any 工具箱名称 value already in the
                    // file as it was. The company and hardware attributes that follow are set on
                    // every run, replacing earlier values.
                    if (!string.IsNullOrEmpty(clientName))
                    {
                        currentNode.SetAttribute("工具箱名称", clientName);
                    }
                    var companyName = EnvironmentTool.GetCompanyName();
                    currentNode.SetAttribute("单位名称和印章", companyName);
                    // The three hardware strings pass through XmlHelper.FormartXmlSpecString
                    // before they are stored as attributes. The company name above is stored
                    // without that step.
                    currentNode.SetAttribute("CPU序列号", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    currentNode.SetAttribute("网卡物理地址", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    currentNode.SetAttribute("硬盘序列号", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Only the date is stamped: year-month-day followed by a space, with no time
                    // part. Two runs on the same day therefore write the same value.
                    currentNode.SetAttribute("数字签名时间", System.DateTime.Now.ToString("yyyy-MM-dd "));

                    //生成项目信息节点
                    CheckAndGenerateUtil.GenerateProjectInfoList(xmlDocument, currentProjectInfo.ProjectInfoList, validInfoList);

                    //生成项目表
                    CheckAndGenerateUtil.GenerateProjectTables(xmlDocument, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                    //生成电子签名
                    var nodeSignList = xmlDocument.SelectNodes(Env_RalvaDexNormalZgys.DzqmNode + "/SIGNINFO");
                    // Each SIGNINFO node under the signature path gets one new PROPERTY child,
                    // added after any children it already has. The value is 签名数据 only when a DNS
                    // child exists and its text is exactly 默认签章. A missing DNS child or any other
                    // text gives an empty value.
                    foreach (XmlNode item in nodeSignList)
                    {
                        XmlElement signSimpleElement = xmlDocument.CreateElement("PROPERTY");
                        XmlHelper.WriteAttribute(xmlDocument, "FSUBWAYEXTENSION", signSimpleElement, "F标识");
                        XmlHelper.WriteAttribute(xmlDocument, "DN", signSimpleElement, "FIELDNAME");
                        XmlHelper.WriteAttribute(xmlDocument, "CONTAINER标识", signSimpleElement, "显示名称");
                        var v1 = item.SelectSingleNode("DNS");
                        if (v1 != null && v1.InnerText == "默认签章")
                        {
                            XmlHelper.WriteNodeValue(signSimpleElement, @"签名数据");
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(signSimpleElement, "");
                        }
                        item.AppendChild(signSimpleElement);
                    }

                    //总则文本生成
                    var textDescStrZGSY2020 = Env_RalvaDexNormalZgys.GetZzContent(currentProjectInfo,currentProjectInfo.ProjectTableList, Env_RalvaDexNormalZgys.TableCode_ZgysOld, true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDocument, Env_RalvaDexNormalZgys.ZgysNode, textDescStrZGSY2020);

                    var textDescStrZGSY2020New = Env_RalvaDexNormalZgys.GetZzContent(currentProjectInfo,currentProjectInfo.ProjectTableList, Env_RalvaDexNormalZgys.TableCode_ZgysNew, false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDocument, Env_RalvaDexNormalZgys.ZgysNodeNew, textDescStrZGSY2020New);

                    //版本高于3.1版时，对签章的技术特征字段进行生成
                    var isNewVersion = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "3.1", true);
                    var signNode = xmlDocument.SelectSingleNode(Env_RalvaDexNormalZgys.ProjectInfoNode + "/PageData/" + Env_RalvaDexNormalZgys.DzqmNode);
                    if (isNewVersion && null != signNode)
                    {
                        // Example: HDSJ "1", TDKCSJ "是" and TDKCSJCore "X" produce
                        // "技术特征：有；附加说明：X。". When no entry has a code, FirstOrDefault yields null.
                        // A missing HDSJ therefore counts as 无, a missing TDKCSJ takes the 无附加说明
                        // branch, and a missing TDKCSJCore concatenates as empty, giving "附加说明：。".
                        var techArticleHDSJ = currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "HDSJ").Select(m => m.FileNodeNew).FirstOrDefault();
                        var signText = "技术特征：" + (techArticleHDSJ == "1" ? "有" : "无") + "；";
                        if (currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TDKCSJ").Select(m => m.FileNodeNew).FirstOrDefault() == "是")
                        {
                            var techArticle5 = currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TDKCSJCore").Select(m => m.FileNodeNew).FirstOrDefault();
                            signText = signText + "附加说明：" + techArticle5 + "。";
                        }
                        else
                        {
                            signText += "无附加说明。";
                        }
                        XmlHelper.WriteNodeValue(signNode, signText);
                    }

                    //指标
                    var tableName = Env_RalvaDexNormalZgys.DzqmNode;
                    // The indicator rows go under ProjectInfoNode/PageData/DzqmNode. When that
                    // path is absent from the document, the whole indicator section is skipped
                    // without error.
                    var positionNode = xmlDocument.SelectSingleNode(Env_RalvaDexNormalZgys.ProjectInfoNode + "/PageData/" + tableName);
                    if (null != positionNode)
                    {
                        // All existing children are removed before rows are appended, so repeated
                        // runs on the same file never pile up rows. The node is left empty when
                        // PrimaryEvaluateInfoList is null or has no items.
                        positionNode.InnerXml = string.Empty;
                        if (null != currentProjectInfo.PrimaryEvaluateInfoList && currentProjectInfo.PrimaryEvaluateInfoList.Count > 0)
                        {
                            // Rows are numbered from 1 in list order. NUM is the plain number, and
                            // SBID is the same number left-padded with zeros to three digits. Item
                            // 7 gives NUM "7" and SBID "007". Item 1000 gives "1000" for both,
                            // because PadLeft never truncates. i is incremented after the first
                            // PROPERTY, but nothing later in the same iteration reads it.
                            int i = 1;
                            foreach (var item in currentProjectInfo.PrimaryEvaluateInfoList)
                            {
                                XmlNode xmlNode = xmlDocument.CreateElement("ROW");
                                XmlHelper.WriteAttribute(xmlDocument, (i).ToString(), xmlNode, "NUM");
                                XmlHelper.WriteAttribute(xmlDocument, (i).ToString().PadLeft(3, '0'), xmlNode, "SBID");
                                // Each indicator ROW gets four PROPERTY children in a fixed order:
                                // TitleNum, PSYS, a standard text that depends on the method, and
                                // FileNodeNew. Every one of them is written with tableName + "标识"
                                // as its FIELDNAME.
                                XmlNode currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                XmlHelper.WriteAttribute(xmlDocument, "FSUBWAYNAME", currentNodeNew, "F标识");
                                XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                XmlHelper.WriteAttribute(xmlDocument, "SFXNMC", currentNodeNew, "显示名称");
                                XmlHelper.WriteNodeValue(currentNodeNew, item.TitleNum);
                                xmlNode.AppendChild(currentNodeNew);
                                i = i + 1;

                                currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                XmlHelper.WriteAttribute(xmlDocument, "FSIGNTYPE", currentNodeNew, "F标识");
                                XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                XmlHelper.WriteAttribute(xmlDocument, "SFLX", currentNodeNew, "显示名称");
                                XmlHelper.WriteNodeValue(currentNodeNew, item.PSYS);
                                xmlNode.AppendChild(currentNodeNew);

                                currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                XmlHelper.WriteAttribute(xmlDocument, "FSIGN", currentNodeNew, "F标识");
                                XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                XmlHelper.WriteAttribute(xmlDocument, "SFSMC", currentNodeNew, "显示名称");
                                // PSYS selects the third property's text by exact string match.
                                // The three known methods take their detail from the
                                // ProjectInfoList codes HGZ, YXSLZ or ZHPGF and put a fixed
                                // heading and a line break before it. For example, 合格制 with HGZ
                                // "X" gives "采用合格制：", a newline, then "X". Any other PSYS value,
                                // null included, falls back to item.PSBZ.
                                if (item.PSYS == "合格制")
                                {
                                    var qualifiedValue = currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "HGZ").Select(m => m.FileNodeNew).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(currentNodeNew, "采用合格制：" + Environment.NewLine + qualifiedValue);
                                }
                                else if (item.PSYS == "有限数量制")
                                {
                                    var limitedValue = currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "YXSLZ").Select(m => m.FileNodeNew).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(currentNodeNew, "采用有限数量制：" + Environment.NewLine + limitedValue);
                                }
                                else if (item.PSYS == "综合评估法")
                                {
                                    var evaluateValue = currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "ZHPGF").Select(m => m.FileNodeNew).FirstOrDefault();
                                    // 综合评估法 appends two more fixed lines after the looked-up
                                    // value. Each piece is joined with Environment.NewLine, so the
                                    // line-break characters depend on the platform running the
                                    // code.
                                    XmlHelper.WriteNodeValue(currentNodeNew, "采用综合评估法：" + Environment.NewLine + evaluateValue + Environment.NewLine + "评分标准详见附件" + Environment.NewLine + "以上内容均为必填项");
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(currentNodeNew, item.PSBZ);
                                }
                                xmlNode.AppendChild(currentNodeNew);

                                currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                XmlHelper.WriteAttribute(xmlDocument, "FSIGNSCORE", currentNodeNew, "F标识");
                                XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                XmlHelper.WriteAttribute(xmlDocument, "FXMMC", currentNodeNew, "显示名称");
                                XmlHelper.WriteNodeValue(currentNodeNew, item.FileNodeNew);
                                xmlNode.AppendChild(currentNodeNew);

                                positionNode.AppendChild(xmlNode);
                            }
                        }
                    }

                    //技术特征
                    tableName = Env_RalvaDexNormalZgys.TechArticleNode;
                    positionNode = xmlDocument.SelectSingleNode(Env_RalvaDexNormalZgys.ProjectInfoNode + "/PageData/" + tableName);
                    // fsDark and gafsDark only test whether an entry with that FileCode exists;
                    // its value is never read. They are computed before positionNode is checked,
                    // so a null ProjectInfoList throws here and the catch handles it.
                    var fsDark = currentProjectInfo.ProjectInfoList.Any(m => m.FileCode == "FSDark");
                    var gafsDark = currentProjectInfo.ProjectInfoList.Any(m => m.FileCode == "GAFSDark");
                    if (null != positionNode)
                    {
                        // Same reset as the indicator table: old rows are removed first, and an
                        // empty or null TechArticlesList leaves the node with no children.
                        positionNode.InnerXml = string.Empty;
                        if (null != currentProjectInfo.TechArticlesList && currentProjectInfo.TechArticlesList.Count > 0)
                        {
                            int i = 1;
                            foreach (var item in currentProjectInfo.TechArticlesList)
                            {
                                // The four empty branches drop one row of each pair. Without an
                                // FSDark entry the FSFengMiFlag row is skipped, and with one the
                                // FSNotFengMiFlag row is skipped; GAFSDark chooses between
                                // GAFSFengMiFlag and GAFSNotFengMiFlag the same way. Skipped items
                                // don't advance i, so numbering stays continuous. With no FSDark
                                // entry, items A, FSFengMiFlag, B become rows 1 and 2.
                                if (fsDark == false && item.FieldCode == "FSFengMiFlag")
                                {

                                }
                                else if (fsDark == true && item.FieldCode == "FSNotFengMiFlag")
                                {

                                }
                                else if (gafsDark == false && item.FieldCode == "GAFSFengMiFlag")
                                {

                                }
                                else if (gafsDark == true && item.FieldCode == "GAFSNotFengMiFlag")
                                {

                                }
                                else
                                {
                                    XmlNode xmlNode = xmlDocument.CreateElement("ROW");
                                    XmlHelper.WriteAttribute(xmlDocument, (i).ToString(), xmlNode, "NUM");
                                    XmlHelper.WriteAttribute(xmlDocument, (i).ToString().PadLeft(3, '0'), xmlNode, "SBID");
                                    i = i + 1;
                                    // Each written technical row gets six PROPERTY children in
                                    // this order: Title, the PfbzName-based standard, the
                                    // PSYS-based text, PsysMaxScore, PsysMinScore and FileNodeNew.
                                    XmlNode currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                    XmlHelper.WriteAttribute(xmlDocument, "FSUBWAYNAME", currentNodeNew, "F标识");
                                    XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                    XmlHelper.WriteAttribute(xmlDocument, "SFXNMC", currentNodeNew, "显示名称");
                                    XmlHelper.WriteNodeValue(currentNodeNew, item.Title);
                                    xmlNode.AppendChild(currentNodeNew);

                                    currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                    XmlHelper.WriteAttribute(xmlDocument, "FSIGNTYPE", currentNodeNew, "F标识");
                                    XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                    XmlHelper.WriteAttribute(xmlDocument, "SFSMC", currentNodeNew, "显示名称");

                                    // For the GL, QZ and GLAB field constants, PfbzName is a
                                    // composite format string. Its arguments are ProjectInfoList
                                    // values looked up by FileCode in the order written: in the GL
                                    // case {0} is GL, {1} GLCore and {2} GLAbP. A missing code
                                    // gives null, which string.Format renders as empty. A
                                    // placeholder index beyond the supplied arguments throws
                                    // FormatException and aborts the whole generation through the
                                    // catch.
                                    switch (item.FieldCode)
                                    {
                                        case Env_RalvaDexNormalZgys.Tech_Article_GL_Field:
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PfbzName, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GL").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                            , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                            , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLAbP").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        case Env_RalvaDexNormalZgys.Tech_Article_QZ_Field:
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PfbzName, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "QZ").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        case Env_RalvaDexNormalZgys.Tech_Article_GLAB_Field:
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PfbzName, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLAB").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                                , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GL").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                                , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                                , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCoreI").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        default:
                                            // Any other field code writes PfbzName unformatted, so
                                            // braces in it stay literal.
                                            XmlHelper.WriteNodeValue(currentNodeNew, item.PfbzName);
                                            break;
                                    }

                                    xmlNode.AppendChild(currentNodeNew);

                                    currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                    XmlHelper.WriteAttribute(xmlDocument, "FSIGN", currentNodeNew, "F标识");
                                    XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                    XmlHelper.WriteAttribute(xmlDocument, "SFSMC", currentNodeNew, "显示名称");
                                    // The PSYS text follows the same scheme with more codes. GL
                                    // and GLAB pass ten arguments, TKSJ nine, ZKSJ four, QZ, JZSJ
                                    // and FSFengMiFlag three, and FSNotFengMiFlag one. Argument
                                    // positions differ from the PfbzName switch: in the GLAB case
                                    // {0} is GLAB and {1} is GL, and GLCore is not passed there.
                                    switch (item.FieldCode)
                                    {
                                        case Env_RalvaDexNormalZgys.Tech_Article_GL_Field:
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GL").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCXXAD").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCXXADCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLDCW").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLUTP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLBP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLAbP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLSpirEmb").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                        , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLDrop").Select(m => m.FileNodeNew).FirstOrDefault()));
                                            break;
                                        case Env_RalvaDexNormalZgys.Tech_Article_QZ_Field:
                                            // QZ gets three arguments here (QZ, QZCore, QZCXXAD),
                                            // where its PfbzName above received only QZ. Each
                                            // template can therefore refer only to the indices its
                                            // own call supplies.
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "QZ").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "QZCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "QZCXXAD").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        case Env_RalvaDexNormalZgys.Tech_Article_GLAB_Field:
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLAB").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                                , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GL").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                           , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCXXAD").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                            , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLCXXADCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                            , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLDCW").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                            , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLUTP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                            , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLBP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                             , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLAbP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                           , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLSpirEmb").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                           , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "GLDrop").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        case "ZKSJ":
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "ZK").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "ZKCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "ZKAbP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "ZKSpir").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        case "TKSJ":
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TK").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKCXXAD").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKDCW").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKUTP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKBP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKAbP").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKDrop").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "TKWS").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        case "JZSJ":
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "JZ").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "JZCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "JZAbP").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        // Because of the skip rules above, only one of
                                        // FSFengMiFlag and FSNotFengMiFlag can reach this switch
                                        // in a run, and which one depends on whether an FSDark
                                        // entry exists. Both read the FS value as {0}.
                                        case "FSFengMiFlag":
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "FS").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "FSCore").Select(m => m.FileNodeNew).FirstOrDefault()
                                                                                                                                              , currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "FSAbP").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        case "FSNotFengMiFlag":
                                            XmlHelper.WriteNodeValue(currentNodeNew, string.Format(item.PSYS, currentProjectInfo.ProjectInfoList.Where(m => m.FileCode == "FS").Select(m => m.FileNodeNew).FirstOrDefault()));

                                            break;
                                        default:
                                            // Field codes without a case write PSYS verbatim,
                                            // braces included.
                                            XmlHelper.WriteNodeValue(currentNodeNew, item.PSYS);
                                            break;

                                    }
                                    xmlNode.AppendChild(currentNodeNew);

                                    currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                    XmlHelper.WriteAttribute(xmlDocument, "FSIGNSCORE", currentNodeNew, "F标识");
                                    XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                    XmlHelper.WriteAttribute(xmlDocument, "SFWFXE", currentNodeNew, "显示名称");
                                    // Maximum and minimum scores are written exactly as stored.
                                    // They use F标识 FSIGNSCORE and FSIGNSCORE2 and display names
                                    // SFWFXE and SFWFXE2, so they remain two separate fields in
                                    // the row.
                                    XmlHelper.WriteNodeValue(currentNodeNew, item.PsysMaxScore);
                                    xmlNode.AppendChild(currentNodeNew);

                                    currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                    XmlHelper.WriteAttribute(xmlDocument, "FSIGNSCORE2", currentNodeNew, "F标识");
                                    XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                    XmlHelper.WriteAttribute(xmlDocument, "SFWFXE2", currentNodeNew, "显示名称");
                                    XmlHelper.WriteNodeValue(currentNodeNew, item.PsysMinScore);
                                    xmlNode.AppendChild(currentNodeNew);

                                    currentNodeNew = xmlDocument.CreateElement("PROPERTY");
                                    XmlHelper.WriteAttribute(xmlDocument, "FSUBWAYEXTENSION", currentNodeNew, "F标识");
                                    XmlHelper.WriteAttribute(xmlDocument, tableName + "标识", currentNodeNew, "FIELDNAME");
                                    XmlHelper.WriteAttribute(xmlDocument, "FXMMC", currentNodeNew, "显示名称");
                                    // The last property, marked FSUBWAYEXTENSION, carries the
                                    // item's FileNodeNew value.
                                    XmlHelper.WriteNodeValue(currentNodeNew, item.FileNodeNew);
                                    xmlNode.AppendChild(currentNodeNew);

                                    positionNode.AppendChild(xmlNode);
                                }

                            }
                        }
                    }

                    // The save comes only after every section above succeeded, so an exception
                    // anywhere earlier leaves destPath as it was loaded. FillProjectInfo runs
                    // after the save while still under the lock. If it throws, the file is already
                    // written but the method still returns false.
                    xmlDocument.Save(destPath);
                    FillProjectInfo(currentProjectInfo, templateXmlPath);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The log gets the full ex.ToString() with its stack trace, while errorMsg gets
                // only ex.Message. The lock is already released by the time this catch runs,
                // because the lock statement sits inside the try.
                LogHelper.WriteLog("DataGenerateService_RALVADEX_NORMAL:构件xml文件异常" + ex.ToString());
                errorMsg = ex.Message;
                return false;
            }
            // Only reached after the save and FillProjectInfo completed, so result is true here.
            // The missing-root case and the catch return directly instead.
            return result;

        }
    }
}
