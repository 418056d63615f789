/*
 * Fills in an XML file that already exists at destPath with the project's entered values, table
 * rows, hardware details and several derived summary fields, then saves it back to the same path.
 * All the work happens under one lock. It loads the document, stamps version and hardware
 * attributes on the root, and writes each UI value to the node its ValidateInfo names. It then
 * rebuilds every configured table list from the project's rows and appends a fixed extra cell to
 * every sheet row. Last it fills the remediation, check, safety, period and attachment nodes,
 * saves, and calls GenerateCheckFile. Row and tier counters carry over from one table to the next,
 * so the order of ProjectTableList affects the numbers written.
 */
using FileVerification.IDataService;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;


namespace FileVerification.DataService.Areas.Jalnolix
{
    public partial class DataGenerateService_Jalnolix : IDataGenerateService
    {
        /// <summary>
        /// Xml文件生成
        /// </summary>
        /// <param name="currentProjectInfo">当前绑定的项目信息 项目编号、项目名称等基础信息，以及项目对应的项目编号Xml文件表信息DataSet</param>
        /// <param name="destPath">生成xml文件的父路径，调用程序前，先确保该路径下有待生成文件将生成文件的子目录Combine在一起</param>
        /// <param name="xElementConfig">配置Xml节点对象</param>
        /// <param name="validInfoList">将UI绑定的数据来校验</param>
        /// <param name="validTableList">生成Xml节点配置</param>
        /// <param name="bunchInfo">顶层批次相关信息</param>
        /// <param name="SelectList">根据select值来确定 最终生成值</param>
        /// <param name="templateXmlPath">生成的模板XML</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false unless every step up to GenerateCheckFile finishes; the only other way
            // out without an exception is an empty root.
            bool isGenerateSucc = false;

            // Set before the try so the out parameter is assigned on every path, including the
            // catch.
            errorMsg = string.Empty;

            // Any exception thrown below is logged and reported through errorMsg, and the method
            // then returns false instead of rethrowing.
            try
            {
                // The whole load, modify and save sequence runs inside one lock, so calls that
                // lock the same object cannot interleave reads and writes of the file.
                lock (lockObject)
                {
                    // A fresh document is built for each call, so no XML state is kept between
                    // calls; the file at destPath must already exist and contain well-formed XML.
                    XmlDocument xmlDocument = new XmlDocument();
                    // With the resolver cleared, Load does not fetch external DTDs or entities
                    // that the file refers to.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(destPath);
                    XmlElement filePackageNode = xmlDocument.DocumentElement;
                    // Returns false without saving the file when the loaded document has no root
                    // element.
                    if (filePackageNode == null)
                        return isGenerateSucc;

                    //软件版本 和 生成器版本
                    string gSEBuilderVersion = xElementConfig.Attribute(ConstVariateHelper.GSEBuilder) == null ? "" : xElementConfig.Attribute(ConstVariateHelper.GSEBuilder).Value;
                    // A missing attribute on the config element becomes an empty string, not null.
                    string gSEVersion = xElementConfig.Attribute(ConstVariateHelper.DataVersion) == null ? "" : xElementConfig.Attribute(ConstVariateHelper.DataVersion).Value;
                    string xeVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();

                    //替换为getEntryAssembly  因为开发xe和xe集成 不是一个版本
                    xeVersion = "";
                    // xeVersion ends up as the entry assembly's company attribute, or an empty
                    // string when there is no entry assembly or it has no such attribute.
                    var entry = Assembly.GetEntryAssembly();
                    if (entry != null)
                    {
                        var company = entry.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (company.Length > 0)
                        {
                            xeVersion = ((AssemblyCompanyAttribute)company[0]).Company;
                        }
                    }

                    // The builder attribute is written only when the config supplies a value;
                    // otherwise any value already in the file is left unchanged.
                    if (!string.IsNullOrEmpty(gSEBuilderVersion))
                    {
                        filePackageNode.SetAttribute(ConstVariateHelper.GSEBuilder, gSEBuilderVersion);
                    }

                    // Unlike the builder attribute, FVersion is always written, so it can
                    // overwrite an existing value with an empty string.
                    filePackageNode.SetAttribute(ConstVariateHelper.FVersion, xeVersion);


                    //硬件信息

                    filePackageNode.SetAttribute(ConstVariateHelper.CPU, FileVerification.Common.XmlHelper.FormartXmlSpecString(FileVerification.Common.HardwareHelper.GetCpu()));
                    // Each hardware string goes through FormartXmlSpecString before it is stored
                    // as a root attribute, the same as the CPU value above.
                    filePackageNode.SetAttribute(ConstVariateHelper.NetworkCard, FileVerification.Common.XmlHelper.FormartXmlSpecString(FileVerification.Common.HardwareHelper.GetNetworkCard()));
                    filePackageNode.SetAttribute(ConstVariateHelper.Disk, FileVerification.Common.XmlHelper.FormartXmlSpecString(FileVerification.Common.HardwareHelper.GetDisk()));
                    // The generation time is the machine's local time in ColumnTimeFormat.
                    filePackageNode.SetAttribute(ConstVariateHelper.GenTime, DateTime.Now.ToString(ConstVariateHelper.ColumnTimeFormat));
                    
                    

                    //项目基本信息[UI手动输入的]
                    foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
                    {
                        // Pairs each project value with the first ValidateInfo that has the same
                        // Name; values with no match are skipped.
                        ValidateInfo theValidateInfo = validInfoList.FirstOrDefault(t => t.Name == baseInfo.Name);
                        // Entries whose IsEvaluate equals EvaluateType are never written here.
                        if (theValidateInfo != null && (theValidateInfo.IsEvaluate != ConstVariateHelper.EvaluateType))
                        {
                            string xmlPath = theValidateInfo.XmlNodePath;
                            if (!string.IsNullOrEmpty(xmlPath))
                            {
                                // MakeXPath is given the whole document and the configured path;
                                // values are skipped when it returns null.
                                XmlNode xmlNode = FileVerification.Common.XmlHelper.MakeXPath(xmlDocument, null, xmlPath);
                                if (xmlNode != null)
                                {
                                    // A value is written when it has no LinkID, or is not hidden,
                                    // or is a fill-type field whose save type is not TypeNoSave.
                                    // Only a hidden, linked entry that fails the last test is
                                    // skipped.
                                    if (string.IsNullOrEmpty(theValidateInfo.LinkID) || !baseInfo.IsHide || (theValidateInfo.Type == ConstVariateHelper.TypeFill && theValidateInfo.XmlSaveType != ConstVariateHelper.TypeNoSave))
                                    {
                                        // An empty value is still written, which clears any old
                                        // text in the node.
                                        if (string.IsNullOrEmpty(baseInfo.Value))
                                        {
                                            FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, baseInfo.Value);
                                        }
                                        else if (theValidateInfo.Type.Contains(ConstVariateHelper.TypeDate))
                                        {
                                            // Only the exact date type uses BaseDateFormat, while
                                            // other types that merely contain TypeDate use
                                            // ColumnTimeFormat. If Convert.ToDateTime cannot parse
                                            // the value it throws, which ends the whole generation
                                            // with false.
                                            if (theValidateInfo.Type == ConstVariateHelper.TypeDate)
                                            {
                                                FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, Convert.ToDateTime(baseInfo.Value).ToString(ConstVariateHelper.BaseDateFormat));
                                            }
                                            else
                                            {
                                                FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, Convert.ToDateTime(baseInfo.Value).ToString(ConstVariateHelper.ColumnTimeFormat));
                                            }
                                        }
                                        else
                                        {
                                            FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, baseInfo.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //项目专属内容
                    int guangbiaoNumber = 0;


                    // identity and preBiaoCode track the last row's tier Id and PId. They are
                    // declared outside the table loop, so the tier count continues across tables.
                    string identity = string.Empty;
                    // Code of the previous table that was processed, used to decide whether row
                    // numbering continues into the next table.
                    string preIdentity = string.Empty;
                    // List paths already cleared during this call, so a list shared by several
                    // tables is emptied only once.
                    List<string> sheetCodeList = new List<string>();
                    // Row index written into each row's attributes, starting at 1.
                    int rowJgIndex = 1;
                    string preBiaoCode = string.Empty;
                    // Tables are handled in list order, and that order drives the row numbers and
                    // tier numbers written.
                    foreach (ProjectTable tableInfo in currentProjectInfo.ProjectTableList)
                    {


                        //获取该表格对应的生成Xml节点的配置
                        XElement xElement = xElementConfig.Elements("TableInfos").Elements("TableInfo").FirstOrDefault(t => t.Attribute("Code").Value == tableInfo.Code);
                        // The config TableInfo is matched by its Code attribute; tables with no
                        // config entry or an empty XmlPath add nothing to the document.
                        if (xElement != null && xElement.Attribute("XmlPath") != null && !string.IsNullOrEmpty(xElement.Attribute("XmlPath").Value))
                        {
                            string listPath = xElement.Attribute("XmlPath").Value;//该表格具体词条的父节点路径


                            // The list parent is taken from the file as it is; MakeXPath is only
                            // tried below when SelectSingleNode finds nothing.
                            XmlNode tableXmlNode = xmlDocument.SelectSingleNode(listPath);

                            if (tableXmlNode == null)
                            {
                                tableXmlNode = FileVerification.Common.XmlHelper.MakeXPath(xmlDocument, null, listPath);
                            }

                            // The first table that uses a list path wipes that node's existing
                            // children. Later tables with the same path append after its rows. For
                            // example, two tables sharing one path give the first table's rows
                            // followed by the second's.
                            if (!sheetCodeList.Contains(listPath))
                            {
                                tableXmlNode.InnerXml = "";
                                sheetCodeList.Add(listPath);
                            }

                            //不同的梯度格式下为了记录行间的连续性
                            if (!(tableInfo.IsOr && preIdentity == tableInfo.Code))
                                rowJgIndex = 1;


                            // The row index was reset to 1 just above unless this table is tiered
                            // (IsOr) and has the same Code as the table before it. Recording the
                            // code only after that check makes consecutive tiered parts of one
                            // table keep counting, for example 1 to 3 and then 4 to 5.
                            preIdentity = tableInfo.Code;


                            // A table with no row list adds nothing, but its list path has still
                            // been cleared above.
                            if (tableInfo.TabRows != null)
                            {
                                foreach (ProjectSpecializedRowInfo rowInfo in tableInfo.TabRows)
                                {
                                    // The row definition is looked up by table Code from
                                    // validTableList, and its XmlRowName, Code,
                                    // AttributeNameInXml, IsOr, Id and PId shape every row.
                                    TableValidate theTableValidate = validTableList.FirstOrDefault(t => t.Code == tableInfo.Code);
                                    XmlNode tableRowNode = xmlDocument.CreateElement(theTableValidate.XmlRowName);
                                    // Each row carries the running index in XmlNodeRow and a code
                                    // derived from that index by GetJGCode in XmlNodeRowCode.
                                    FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, rowJgIndex.ToString(), tableRowNode, ConstVariateHelper.XmlNodeRow);
                                    string code = CheckAndGenerateUtil.GetJGCode(rowJgIndex);
                                    FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, code, tableRowNode, ConstVariateHelper.XmlNodeRowCode);
                                    if (rowInfo.TabRows != null)
                                    {
                                        // The column number restarts at 1 for each row and goes up
                                        // only when a cell is actually appended, so skipped or
                                        // hidden columns leave no gaps.
                                        int columnNameSequnce = 1;
                                        foreach (var keyValue in rowInfo.TabRows)
                                        {
                                            // A cell is matched to its ValidateInfo through
                                            // RelateXmlNodePath; cells with no match, or with a
                                            // hidden match, are dropped.
                                            ValidateInfo theValidateInfo = validInfoList.FirstOrDefault(t => t.XmlNodePath == keyValue.Value.RelateXmlNodePath);
                                            if (theValidateInfo != null && !(theValidateInfo.IsHide))
                                            {
                                                string xmlPath = theValidateInfo.XmlNodePath;
                                                if (!string.IsNullOrEmpty(xmlPath))
                                                {
                                                    // The cell element is named after the XmlNodePath
                                                    // value itself, so the path must be a single valid
                                                    // element name here.
                                                    XmlNode xmlNode = xmlDocument.CreateElement(xmlPath);
                                                    // A bool column becomes JGYes only when the
                                                    // lowercased value equals BoolType; null, empty or
                                                    // any other value becomes JGNo.
                                                    if (theValidateInfo.TypeInword == ConstVariateHelper.TypeBool)
                                                    {
                                                        bool isTrue = keyValue.Value != null && !string.IsNullOrEmpty(keyValue.Value.Value) && keyValue.Value.Value.ToLower() == ConstVariateHelper.BoolType;//表格中布尔类型的列
                                                        FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, isTrue ? ConstVariateHelper.JGYes : ConstVariateHelper.JGNo);
                                                    }
                                                    else if (tableInfo.IsOr && theValidateInfo.Identity == ConstVariateHelper.TypeYesValue)
                                                    {
                                                        // In a tiered table, the column whose Identity
                                                        // equals TypeYesValue gets the row index instead of
                                                        // the user's value.
                                                        FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, rowJgIndex.ToString());
                                                    }
                                                    else if (keyValue.Value != null && !string.IsNullOrEmpty(keyValue.Value.Value))
                                                    {
                                                        DateTime dt;
                                                        // Each date-like type is reformatted only if
                                                        // TryParse succeeds. A value that fails to parse
                                                        // falls through to the last branch and is written
                                                        // unchanged, for example free text in a date column.
                                                        // Empty values get no text at all.
                                                        if (theValidateInfo.Type == ConstVariateHelper.TypeDate && DateTime.TryParse(keyValue.Value.Value, out dt))
                                                        {
                                                            FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, dt.ToString(ConstVariateHelper.BaseDateFormat));
                                                        }
                                                        else if (theValidateInfo.Type == ConstVariateHelper.TypePackagedTime && DateTime.TryParse(keyValue.Value.Value, out dt))
                                                        {
                                                            FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, dt.ToString(ConstVariateHelper.PacketTime));
                                                        }
                                                        else if (theValidateInfo.Type == ConstVariateHelper.TypeColumnTime && DateTime.TryParse(keyValue.Value.Value, out dt))
                                                        {
                                                            FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, dt.ToString(ConstVariateHelper.ColumnTimeFormat));
                                                        }
                                                        else
                                                        {
                                                            FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, keyValue.Value.Value);
                                                        }
                                                    }
                                                    // Column number, a code from GetColumnCode with the
                                                    // table code, and the cell's name (empty when the
                                                    // value is null) are added as attributes on every
                                                    // cell.
                                                    FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, columnNameSequnce.ToString(), xmlNode, ConstVariateHelper.XmlNodeColum);
                                                    string columnCode = CheckAndGenerateUtil.GetColumnCode(theTableValidate.Code, columnNameSequnce);
                                                    FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, columnCode, xmlNode, ConstVariateHelper.XmlNodeColumCode);
                                                    FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, keyValue.Value?.Name ?? string.Empty, xmlNode, theTableValidate.AttributeNameInXml);

                                                    // The column counter goes up after the append, so at
                                                    // the end of the row it holds the next free number,
                                                    // which the tier cell below uses.
                                                    tableRowNode.AppendChild(xmlNode);
                                                    columnNameSequnce++;
                                                }

                                            }


                                        }
                                        //梯度标相关
                                        if (theTableValidate.IsOr == ConstVariateHelper.TypeYesValue)
                                        {

                                            // The tier number goes back to 0 whenever PId changes
                                            // and goes up by one whenever Id changes. For rows
                                            // (PId A, Id 1), (A, 1), (A, 2), (B, 3) this writes 1,
                                            // 1, 2, 1.
                                            if (preBiaoCode != theTableValidate.PId)
                                            {
                                                guangbiaoNumber = 0;
                                            }
                                            preBiaoCode = theTableValidate.PId;

                                            if (identity != theTableValidate.Id)
                                            {
                                                guangbiaoNumber++;
                                            }


                                            identity = theTableValidate.Id;
                                            // The tier cell is a TypeSq element placed after the
                                            // data cells. It holds the tier number, and its name
                                            // attribute is a fixed literal rather than a column
                                            // name.
                                            XmlNode xmlNode = xmlDocument.CreateElement(ConstVariateHelper.TypeSq);
                                            FileVerification.Common.XmlHelper.WriteNodeValue(xmlNode, guangbiaoNumber.ToString());
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, columnNameSequnce.ToString(), xmlNode, ConstVariateHelper.XmlNodeColum);
                                            string columnCode = CheckAndGenerateUtil.GetColumnCode(theTableValidate.Code, columnNameSequnce);
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, columnCode, xmlNode, ConstVariateHelper.XmlNodeColumCode);
                                            FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tiduxh", xmlNode, theTableValidate.AttributeNameInXml);

                                            tableRowNode.AppendChild(xmlNode);
                                        }
                                    }
                                    //生成表格行
                                    tableXmlNode.AppendChild(tableRowNode);
                                    rowJgIndex++;
                                }
                            }
                        }
                    }
                    //加入所有表格行的属性code
                    foreach (XmlNode row in xmlDocument.SelectNodes("//sheet/list/row"))
                    {
                        // This pass covers every row under //sheet/list in the whole document,
                        // including rows just built and rows under lists that were not rebuilt.
                        // Each gets one more TypeSq cell whose attributes are fixed literals.
                        XmlNode code = xmlDocument.CreateElement(ConstVariateHelper.TypeSq);

                        FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "westParse", code, ConstVariateHelper.XmlNodeColum);
                        FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tibiaoCode", code, ConstVariateHelper.XmlNodeColumCode);
                        FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tiduXuhao", code, "Name");

                        XmlNode bhgzzNode = row.SelectSingleNode("bhgzz");
                        // The cell gets a fixed text only when the row has a bhgzz child whose
                        // text equals the literal shown; in every other case, including a missing
                        // bhgzz, it is left empty.
                        if (bhgzzNode != null && bhgzzNode.InnerText == "否")
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(code, "Medma:1");
                        }
                        else
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(code, string.Empty);
                        }
                        //附加到对应列上    
                        row.AppendChild(code);

                    }
                    //生成整改意见
                    string zzContent = FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix.Env_Jalnolix.GetZzContent(currentProjectInfo.ProjectTableList, "guanbiaogs", true);
                    // Env_Jalnolix.GetZzContent builds two texts from all project tables with
                    // different keys and flags; SetXmlContent writes the first into zgyj and the
                    // second into safetyContent.
                    CheckAndGenerateUtil.SetXmlContent(xmlDocument, "zgyj", zzContent);
                    string	safeContent=FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix.Env_Jalnolix.GetZzContent(currentProjectInfo.ProjectTableList, "baohanfw", false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDocument, "safetyContent", safeContent);
                    //进度计划输出xml文件
                    string outDir = AppDomain.CurrentDomain.BaseDirectory + "Output/" + currentProjectInfo.ProjectID + "/表格模板.xml";
                    // ReplaceResultFileTemplate runs even when ContractFile is absent; its return
                    // value is stored only when that node exists.
                    string outputXml = ReplaceResultFileTemplate(currentProjectInfo, outDir, validInfoList, xElementConfig, templateXmlPath);
                    XmlNode outputXMLDir = xmlDocument.SelectSingleNode("//projectBaseInfo/ContractFile");
                    if (outputXMLDir != null)
                    {
                        FileVerification.Common.XmlHelper.WriteNodeValue(outputXMLDir, outputXml);
                    }
                    //检查情况汇总
                    XmlNode checkInfoNode = xmlDocument.SelectSingleNode("//projectItem/jianchaqk");
                    if (checkInfoNode != null)
                    {
                        // Each lookup takes the first project value with that Name and gives null
                        // when the name is missing.
                        string anquanyh = currentProjectInfo.ProjectInfoList.Where(n => n.Name == "anquanyh").Select(n => n.Value).FirstOrDefault();
                        string zhiliangyh = currentProjectInfo.ProjectInfoList.Where(n => n.Name == "zhiliangyh").Select(n => n.Value).FirstOrDefault();
                        string shigongzt = currentProjectInfo.ProjectInfoList.Where(n => n.Name == "shigongzt").Select(n => n.Value).FirstOrDefault();
                        string tinggongyy = currentProjectInfo.ProjectInfoList.Where(n => n.Name == "tinggongyy").Select(n => n.Value).FirstOrDefault();
                        string qitasm = currentProjectInfo.ProjectInfoList.Where(n => n.Name == "qitasm").Select(n => n.Value).FirstOrDefault();
                        // The check summary shows one box per option and ticks a box only on an
                        // exact match. A missing value leaves both boxes unticked, and an empty
                        // stop reason or remark is replaced by a fixed placeholder.
                        string checkContent = "是否存在安全隐患：" + (anquanyh == ConstVariateHelper.JGYes ? "☑" : "☐") + "是  " + (anquanyh == ConstVariateHelper.JGNo ? "☑" : "☐") + ConstVariateHelper.JGNo + Environment.NewLine
                            + "是否存在质量隐患：" + (zhiliangyh == ConstVariateHelper.JGYes ? "☑" : "☐") + "是  " + (zhiliangyh == ConstVariateHelper.JGNo ? "☑" : "☐") + ConstVariateHelper.JGNo + Environment.NewLine
                            + "施工状态：" + (shigongzt == "正常" ? "☑" : "☐") + "正常施工" + Environment.NewLine
                            + "施工状态：" + (shigongzt == "停工" ? "☑" : "☐") + "停工，原因：" + (string.IsNullOrEmpty(tinggongyy) ? "无" : tinggongyy) + "。" + Environment.NewLine
                            + "--------" + Environment.NewLine
                            + "备注：" + (string.IsNullOrEmpty(qitasm) ? "无" : qitasm) + "。";
                        FileVerification.Common.XmlHelper.WriteNodeValue(checkInfoNode, checkContent);
                    }
                    string isSafety = currentProjectInfo.ProjectInfoList.Where(n => n.Name == "BenziAQ").Select(n => n.Value).FirstOrDefault();
                    string vavle = null;
                    // Only these four exact labels set a value; any other text, or a missing
                    // entry, leaves the safety and flag nodes untouched.
                    switch (isSafety)
                    {
                        case "【否】本子项含有安全生产隐患":
                            vavle = "http://www.vendor.example/SafetyCMValuesBegin/NO/1";
                            break;
                        case "【是】本子项安全生产无隐患":
                            vavle = "http://www.vendor.example/SafetyCMValuesBegin/YES/2";
                            break;
                        case "本子项无施工作业":
                            vavle = "http://www.vendor.example/SafetyCMValuesBegin/NONE/3";
                            break;
                        case "本子项已停工":
                            vavle = "http://www.vendor.example/SafetyCMValuesBegin/STOP/4";
                            break;
                    }
                    if (vavle != null)
                    {
                        XmlNode safetyNode = xmlDocument.SelectSingleNode("//projectItem/safetyCM");
                        if (safetyNode != null)
                        {
                            FileVerification.Common.XmlHelper.WriteNodeValue(safetyNode, vavle);
                        }
                        XmlNode safetyFlagNode = xmlDocument.SelectSingleNode("//projectItem/safetyFlag");
                        if (safetyFlagNode != null)
                        {
                            // The flag is set to "1" whenever one of the four labels matched and
                            // the node exists.
                            FileVerification.Common.XmlHelper.WriteNodeValue(safetyFlagNode, "1");
                        }
                    }
                    XmlNode shiyongday = xmlDocument.SelectSingleNode("//projectBaseInfo/shiyongday");
                    if (shiyongday != null)
                    {
                        // JGYes is written whenever an entry named shifouling exists, whatever its
                        // value; otherwise the node keeps its old text.
                        if (currentProjectInfo.ProjectInfoList.Any(n => n.Name == "shifouling"))
                            FileVerification.Common.XmlHelper.WriteNodeValue(shiyongday, ConstVariateHelper.JGYes);
                    }
                    XmlNode baogaoqi = xmlDocument.SelectSingleNode("//projectBaseInfo/baogaoqi");
                    if (baogaoqi != null)
                    {
                        // An empty or missing period is written as JGYes. Otherwise the decimal is
                        // multiplied by 10000 and printed with no decimals, so 1.2345 becomes
                        // 12345.
                        string baogaoqiValue = currentProjectInfo.ProjectInfoList.Where(n => n.Name == "baogaoqi").Select(n => n.Value).FirstOrDefault();
                        if (string.IsNullOrEmpty(baogaoqiValue))
                            FileVerification.Common.XmlHelper.WriteNodeValue(baogaoqi, ConstVariateHelper.JGYes);
                        else
                            FileVerification.Common.XmlHelper.WriteNodeValue(baogaoqi, (FileVerification.Common.Helper.ToDecimal(baogaoqiValue) * 10000).ToString("F0"));
                    }
                    XmlNode projectTypesNode = xmlDocument.SelectSingleNode("//projectBaseInfo/projectTypes");
                    if (projectTypesNode != null)
                    {
                        // The attachment list is always cleared when the node exists, so a project
                        // with no checked attachments ends with an empty list.
                        projectTypesNode.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            // Only checked attachments are counted, so unchecked files leave no
                            // gaps in the numbering.
                            int attachmentIndex = 1;
                            foreach (AttachmentFileInfo attachment in currentProjectInfo.AttachmentFileInfoList.Where(t => t.IsChecked))
                            {
                                XmlNode attachmentNode = xmlDocument.CreateElement("projectType");
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, attachmentIndex.ToString(), attachmentNode, ConstVariateHelper.XmlNodeRow);
                                // The row code is the index padded with zeros to three digits: 7
                                // becomes 007 and 12 becomes 012.
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, attachmentIndex.ToString().PadLeft(3, '0'), attachmentNode, ConstVariateHelper.XmlNodeRowCode);
                                // Each attachment row gets three TypeSq cells with fixed
                                // attributes: its index, the file name and the text false.
                                XmlNode pnameNode = xmlDocument.CreateElement(ConstVariateHelper.TypeSq);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "projectTypeId", pnameNode, ConstVariateHelper.XmlNodeColum);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tibiaoCode", pnameNode, ConstVariateHelper.XmlNodeColumCode);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tiduXuhao", pnameNode, "Name");
                                FileVerification.Common.XmlHelper.WriteNodeValue(pnameNode, attachmentIndex.ToString());
                                attachmentNode.AppendChild(pnameNode);
                                // The index goes up after the first cell is filled; the other two
                                // cells do not use it.
                                attachmentIndex++;
                                pnameNode = xmlDocument.CreateElement(ConstVariateHelper.TypeSq);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "projecttypename", pnameNode, ConstVariateHelper.XmlNodeColum);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tibiaoCode", pnameNode, ConstVariateHelper.XmlNodeColumCode);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tiduXuhao", pnameNode, "Name");
                                FileVerification.Common.XmlHelper.WriteNodeValue(pnameNode, attachment.FileName);
                                attachmentNode.AppendChild(pnameNode);
                                pnameNode = xmlDocument.CreateElement(ConstVariateHelper.TypeSq);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "islock", pnameNode, ConstVariateHelper.XmlNodeColum);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tibiaoCode", pnameNode, ConstVariateHelper.XmlNodeColumCode);
                                FileVerification.Common.XmlHelper.WriteAttribute(xmlDocument, "tiduXuhao", pnameNode, "Name");
                                FileVerification.Common.XmlHelper.WriteNodeValue(pnameNode, "false");
                                attachmentNode.AppendChild(pnameNode);
                                projectTypesNode.AppendChild(attachmentNode);
                            }
                        }
                    }

                    // The file is overwritten only once every step above has succeeded, so a
                    // failure earlier leaves the file on disk as it was.
                    xmlDocument.Save(destPath);

                    // This runs after the save, so an exception here returns false even though
                    // destPath has already been rewritten.
                    GenerateCheckFile(currentProjectInfo, templateXmlPath);

                    // Reached only when the save and GenerateCheckFile both return normally.
                    isGenerateSucc = true;
                }
            }
            catch (Exception ex)
            {
                // The log gets the full exception text, while the caller only receives the message
                // through errorMsg.
                FileVerification.Common.LogHelper.WriteLog("生产Xml文件出错！" + ex.ToString());

                errorMsg = ex.Message;
                // Every exception ends here with false, including parse errors from the date
                // conversions above.
                return false;
            }

            // Apart from the catch, this returns false only when the loaded document has no root
            // element.
            return isGenerateSucc;
        }
    }
}
