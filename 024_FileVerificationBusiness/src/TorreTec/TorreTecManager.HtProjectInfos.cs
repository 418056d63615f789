/*
 * Converts a bid definition XML into field settings, writes imported values into the task list
 * XML, and turns the HtField fields of the trunk table Word document into ExtendField fields.
 * HtDataConvert reads fillData.json, the bid definition and a per-template column mapping from
 * LoadKeyValueGroups. It builds one ValidateInfo per bid parameter, saves the rewritten document
 * under BidderModuleWordFileName and fills a generated project info XML (FbBidProjInfoXmlName).
 * LoadHtProjectInfos and both GetHtProjInfos overloads read that generated XML back through the
 * data service, and HasImportHt tests whether the rewritten document exists.
 */
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.DataService;
using FileVerification.IDataService;
using FileVerification.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;
using TXTextControl;

namespace FileVerification.Business.TorreTec
{
    /// <summary>
    /// 高投投标文件数据加载
    /// </summary>
    public partial class TorreTecManager
    {
        #region 高投数据相关

        /// <summary>
        /// 高投招标文件数据转换
        /// </summary>
        /// <param name="prjFile">投标文件对象</param>
        /// <param name="wordFieldNames">获取树干字段集合</param>
        public static void HtDataConvert(BidderFileInfo prjFile, out List<string> wordFieldNames)
        {
            // Set only when a Work element in the task list is added or updated, so the task list
            // XML is saved at the end only if something was written to it.
            bool haveChanged = false;
            wordFieldNames = new List<string>();
            var tasklistXml = XElement.Load(prjFile.BaseDir + Constants.TaskListXmlName); //作业清单

            //Gt的项目信息数据，放入到这个jobj中，用于获取基础信息的值
            var gtFillData = JObject.Parse(File.ReadAllText(prjFile.BaseDir + "fillData.json"))["prjinfo"];
            // Drops every project info entry with this WordFieldName, and every validation entry
            // whose TableColIndex, as a string, equals one of those Ids, before the bid definition
            // is converted.
            var deleteIds = prjFile.ProjectInfoList.Where(p => p.WordFieldName == "IopForm@tptBoxTest#zj").Select(x => x.Id).ToList();
            prjFile.ProjectInfoList.ResetList(prjFile.ProjectInfoList.Where(p => !deleteIds.Contains(p.Id)));
            prjFile.ValidateList.ResetList(prjFile.ValidateList.Where(p => !deleteIds.Contains(p.TableColIndex.ToString())));

            var bidderXmlDoc = XDocument.Load(prjFile.BaseDir + Constants.BidderXmlName);  //标书定义
            var bidderFieldElements = bidderXmlDoc.XPathSelectElements("/IopForm/Fields/Parameter");
            // The template is copied into the project directory and loaded at once; BuildField and
            // BuildSelectInfos fill this copy, which is saved back at the end of the method.
            FileVerification.Common.FileHelper.FileCopy(AppDomain.CurrentDomain.BaseDirectory + FileVerification.Common.Entities.Constants.BidderTemplateXml, prjFile.BaseDir + FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName);
            var bidderXml = XElement.Load(prjFile.BaseDir + FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName); //东南模式标书定义

            List<ValidateInfo> updateValidateList = new List<ValidateInfo>();
            List<SelectInfo> selectList = new List<SelectInfo>();
            var tableName = XmlHelper.GetXmlAttributeValue(bidderXmlDoc.Root, "WordFieldName");
            var tableCalcRulesInfos = LoadKeyValueGroups(prjFile); //获取表格的相关列配置
            // When the bid definition root has a WordFieldName that is a key of the mapping, only
            // that table's pairs are used; when it is empty or not a key, the pairs of all tables
            // are flattened into one list.
            var tableCalcRules = String.IsNullOrEmpty(tableName) ? tableCalcRulesInfos.SelectMany(p => p.Value).ToList() : (tableCalcRulesInfos.ContainsKey(tableName) ? tableCalcRulesInfos[tableName] : tableCalcRulesInfos.SelectMany(p => p.Value).ToList());
            foreach (var element in bidderFieldElements)
            {
                //初始化对象 添加相关属性
                var validateInfo = new ValidateInfo();
                validateInfo.Id = XmlHelper.GetXmlAttributeValue(element, "Code");
                // Only the exact value "1" makes the field required; a missing or other value
                // gives "false".
                validateInfo.IsRequired = XmlHelper.GetXmlAttributeValue(element, "Required") == "1" ? "true" : "false";
                validateInfo.Name = XmlHelper.GetXmlAttributeValue(element, "Caption");//字段名称
                validateInfo.WordFieldName = XmlHelper.GetXmlAttributeValue(element, "WordFieldName");//字段名
                // The stored flag is the inverse of ReadOnly as lowercase text, so ReadOnly true
                // gives "false".
                validateInfo.IsEnabled = (!Helper.ToBool(XmlHelper.GetXmlAttributeValue(element, "ReadOnly"))).ToString().ToLower();
                validateInfo.DefaultValue = XmlHelper.GetXmlAttributeValue(element, "DefaultValue");
                validateInfo.Idx = XmlHelper.GetXmlAttributeValue(element, "Idx");
                validateInfo.IsHtField = true;//标识为高投字段
                //是否动态选项
                if (XmlHelper.GetXmlAttributeValue(element, "OptionsDynamic") == "1")
                {
                    // 根据字段名自拼音生成
                    var selectType = ConfigInfoService.GetSelectTypeName(selectList, PinyinHelper.GetFirstPinyin(validateInfo.Name));
                    // OptionItems is HTML-decoded first and then parsed as a JSON array of
                    // strings.
                    var optionItems = JsonHelper.Deserialize<List<string>>(WebUtility.HtmlDecode(XmlHelper.GetXmlAttributeValue(element, "OptionItems")));
                    ConfigInfoService.GetNewSelectInfo(selectList, validateInfo.Name, validateInfo.Id, selectType, optionItems); //根据字段名自拼音生成 下拉框
                    // Dynamic-option fields take the select type name returned for the caption's
                    // pinyin initials, and that name is also given to GetNewSelectInfo.
                    validateInfo.Type = selectType;
                }
                else
                {
                    // WordFieldType "2" maps to a date, "3" to a yyyyMMdd date, and any other or
                    // missing value to text.
                    switch (XmlHelper.GetXmlAttributeValue(element, "WordFieldType"))
                    {
                        case "2":
                            validateInfo.Type = "date";
                            validateInfo.InputValid = "input-date";
                            break;
                        case "3":
                            {
                                validateInfo.Type = "date-yyyyMMdd";
                                string OptionsDynamic = XmlHelper.GetXmlAttributeValue(element, "OptionsDynamic");
                                if (OptionsDynamic == "1")
                                {
                                    validateInfo.InputValid = "input-valid";
                                }
                                else if (OptionsDynamic == "99")
                                {
                                    // An OptionsDynamic value of "99" on a type "3" field selects
                                    // the city input.
                                    validateInfo.InputValid = "input-city";
                                }
                            }
                            break;
                        default:
                            validateInfo.Type = "text";
                            if (validateInfo.IsEnabled == "false")
                            {
                                // Read-only text fields are marked to keep their value history.
                                validateInfo.IsSaveHistory = true;
                            }
                            break;
                    }
                }

                //委托模式中已定义字段，转换高投相关属性
                if (tableCalcRules.Any(p => p.Key == validateInfo.WordFieldName))
                {
                    // Each mapping pair links a bid definition field name (Key) to a tender field
                    // name (Value); the first pair with a matching Key is used.
                    var zbId = tableCalcRules.Where(p => p.Key == validateInfo.WordFieldName).Select(p => p.Value).FirstOrDefault(); //获取招标数据中定义的字段名
                    var matchValidateInfo = prjFile.ValidateList.FirstOrDefault(p => p.WordFieldName == zbId);
                    if (matchValidateInfo != null)
                    {
                        //保留高投信息中的主键ID、Idx
                        var idx = validateInfo.Idx;
                        var wordFieldName = validateInfo.WordFieldName;
                        // The new object is replaced by the existing ValidateList entry, so the
                        // Idx and SyncFieldName set next change that shared entry. From here on
                        // its Id is the tender entry's Id, not this parameter's Code.
                        validateInfo = matchValidateInfo; //Ga信息
                        //覆盖高投信息
                        validateInfo.Idx = idx;
                        validateInfo.SyncFieldName = wordFieldName;  //用于同步的字段
                    }
                }

                //找到是否在GT信息中 找到基础信息XMl，拼接为GaXml字段信息 自动生成GA-XML
                if (gtFillData != null)
                {
                    // A value keyed by the field's own WordFieldName wins. Otherwise the
                    // SyncFieldName key is tried, and a non-empty value from it is also written
                    // into the matching project info when that project info is empty or still at
                    // its default.
                    string importValue = "";
                    bool isImport = false;
                    if (gtFillData[validateInfo.WordFieldName] != null)
                    {
                        importValue = gtFillData[validateInfo.WordFieldName].ToSafeString();
                        isImport = true;
                    }
                    else if (!string.IsNullOrEmpty(validateInfo.SyncFieldName))
                    {
                        if (gtFillData[validateInfo.SyncFieldName] != null)
                        {
                            var syncValue = gtFillData[validateInfo.SyncFieldName].ToSafeString();
                            if (!string.IsNullOrEmpty(syncValue))
                            {
                                var prjInfo = prjFile.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == validateInfo.SyncFieldName);
                                if (prjInfo != null && (string.IsNullOrEmpty(prjInfo.Value) || prjInfo.Value == prjInfo.DefaultValue))
                                {
                                    prjInfo.Value = syncValue;
                                }
                                importValue = syncValue;
                            }
                            // The field counts as imported even when the sync value is empty, so a
                            // Work element with an empty value can still be written.
                            isImport = true;
                        }
                    }
                    if (isImport)
                    {
                        var tableElement = tasklistXml.XPathSelectElement("/WorkItemList");
                        if (tableElement != null)
                        {
                            //初始化参数 高投基础信息Xml 具体字段
                            var itemElement = tableElement.XPathSelectElement("Work[@Code='" + validateInfo.Id + "']");
                            if (itemElement == null)
                            {
                                itemElement = new XElement("Work");
                                tableElement.Add(itemElement);
                            }
                            else
                            {
                                var oldValue = XmlHelper.GetXmlAttributeValue(itemElement, "Value");
                                // A stored value that differs from its default is kept over the
                                // imported one. For example Value "100" with DefValue "0" stays
                                // "100", while Value "0" is replaced.
                                if (oldValue != XmlHelper.GetXmlAttributeValue(itemElement, "DefValue"))
                                {
                                    importValue = oldValue;
                                }
                            }
                            itemElement.SetAttributeValue("Code", validateInfo.Id);
                            // The WordFieldName attribute receives the field's caption, not its
                            // WordFieldName.
                            itemElement.SetAttributeValue("WordFieldName", validateInfo.Name);
                            itemElement.SetAttributeValue("Value", importValue);
                            itemElement.SetAttributeValue("DefValue", validateInfo.DefaultValue);
                            haveChanged = true;
                        }
                    }
                }
                // Every parameter is added here, whether or not it was matched or imported; the
                // field conversion below looks fields up in this list.
                updateValidateList.Add(validateInfo);
            }
            if (haveChanged) //XML修改保存
            {
                tasklistXml.Save(prjFile.BaseDir + Constants.TaskListXmlName);
            }
            #region 将标书定义转换WORD中的域值
            // Collects each distinct field info tied to a document field; BuildField later writes
            // only these into the generated XML.
            List<ValidateInfo> extendList = new List<ValidateInfo>();
            using (TXTextControl.ServerTextControl sc = new ServerTextControl())
            {
                // The server control has to be created before a document can be loaded into it.
                sc.Create();
                // The trunk table document is only read here; the changed document is saved under
                // another name, so this file is not written.
                using (FileStream fs = new FileStream(prjFile.BaseDir + Constants.TreeTrunkTableFileName, FileMode.Open, FileAccess.ReadWrite))
                {
                    sc.Load(fs, TXTextControl.StreamType.WordprocessingML);
                    fs.Close();
                }
                // Only fields of type HtField are converted; fields already turned into
                // ExtendField are not picked up again.
                var fields = sc.ApplicationFields.Cast<ApplicationField>().Where(f => f.TypeName == "HtField").ToList();
                //为兼容老对象，已该阶段的用户一班是2016以前版本编制的投标书枝干，故此要让2016版编制的投标书可用，需要
                //转换老的域格式为新定义格式。主要转换了
                //通用的质保金, 履约保证金，中标价等域类型。转换的方式，是由高投字段自动生成相关的表
                //只有那些老的域。这些表对象，会由客户端，进行编辑。并更新到TASKLIST.XML 对应的域类型。如质保金等，导出的时候
                //HT树干的生成程序，会取这些值
                foreach (var field in fields)
                {
                    // A field is matched by its Name against the Id of the field info, which after
                    // a tender match is the tender entry's Id.
                    var validateInfo = updateValidateList.FirstOrDefault(p => p.Id == field.Name);
                    if (validateInfo != null)
                    {
                        // Several document fields can share one Id, so the same field info is kept
                        // only once.
                        if (!extendList.Contains(validateInfo))
                        {
                            extendList.Add(validateInfo);
                        }
                        field.TypeName = "ExtendField";
                        field.Name = validateInfo.Id;
                        field.Text = "#款项参数[" + validateInfo.Name + "]";
                        // Select and xzr fields put "#" after the field name; date types use
                        // "Date" and every other type uses "Text".
                        if (validateInfo.Type == "select" || validateInfo.Type == "xzr")
                        {
                            field.Parameters = new string[3] { "Select", validateInfo.WordFieldName + "#", FileVerification.Common.Entities.Constants.HtFieldType };
                        }
                        else if (validateInfo.Type == "date" || validateInfo.Type == "date-yyyyMMdd")
                        {
                            field.Parameters = new string[3] { "Date", validateInfo.WordFieldName, FileVerification.Common.Entities.Constants.HtFieldType };
                        }
                        else
                        {
                            field.Parameters = new string[3] { "Text", validateInfo.WordFieldName, FileVerification.Common.Entities.Constants.HtFieldType };
                        }
                        field.Editable = false;
                        // The field's Start is one-based while the selection start is zero-based,
                        // hence the minus one; the whole field text is then shown in blue.
                        sc.Selection = new TXTextControl.Selection(field.Start - 1, field.Length);
                        sc.Selection.ForeColor = System.Drawing.Color.Blue;
                        field.DoubledInputPosition = false;

                        // One name is added per converted field, so a name repeats when several
                        // fields share an Id.
                        wordFieldNames.Add(validateInfo.WordFieldName);
                    }
                }
                // The existence of this saved document is what HasImportHt and LoadHtProjectInfos
                // check.
                sc.Save(prjFile.BaseDir + Constants.BidderModuleWordFileName, TXTextControl.StreamType.WordprocessingML);
            }
            // Writes the collected fields and dynamic option lists into the template copy before
            // it is saved.
            ConfigInfoService.BuildField(bidderXml, extendList);
            ConfigInfoService.BuildSelectInfos(bidderXml, selectList);
            bidderXml.Save(prjFile.BaseDir + FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName);
            #endregion
        }

        /// <summary>
        /// 加载高投工程量清单文件数据
        /// </summary>
        /// <param name="prjFile">投标文件对象</param>
        public static List<ProjectNumberInfo> LoadHtProjectInfos(BidderFileInfo prjFile)
        {
            // Stays empty and prjFile is left unchanged unless both the rewritten document and the
            // generated XML exist.
            List<ProjectNumberInfo> result = new List<ProjectNumberInfo>();
            if (File.Exists(prjFile.BaseDir + Constants.BidderModuleWordFileName) && File.Exists(prjFile.BaseDir + FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName))
            {
                var projectInfoXml = XElement.Load(prjFile.BaseDir + FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName);
                List<ValidateInfo> addValidateList;
                // The data service parses the generated XML into project infos and returns the
                // matching validation entries through its out parameter.
                var prjInfoList = DataServiceIoc.GetDataService<IBaseDataReadService>().GetProjectInfos(projectInfoXml, out addValidateList);
                // Entries with this WordFieldName are kept out of ProjectInfoList and
                // ValidateList, but the full list still goes to LoadProjectNumberData and is
                // returned.
                var hnPrjInfo = prjInfoList.Where(p => p.WordFieldName != "IopForm@tptBoxTest#zj").ToList();
                prjFile.ValidateList.AddRange(addValidateList.Where(p => p.WordFieldName != "IopForm@tptBoxTest#zj"));
                prjFile.SelectList.AddRange(ConfigInfoService.GetSelectInfos(projectInfoXml));
                prjFile.ProjectInfoList.AddRange(hnPrjInfo);
                ProjectInfoManager.LoadProjectNumberData(prjFile, prjInfoList);
                result.AddRange(prjInfoList);
            }
            return result;
        }

        /// <summary>
        /// 加载高投工程量清单文件数据
        /// </summary>
        /// <param name="prjFile">投标文件对象</param>
        public static List<ProjectNumberInfo> GetHtProjInfos(BidderFileInfo prjFile)
        {
            // No existence check is made, so loading fails if the generated XML is missing.
            // prjFile is not changed, and the validation entries from the service are discarded.
            var projectInfoXml = XElement.Load(prjFile.BaseDir + FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName);
            List<ValidateInfo> addValidateList;
            var prjInfoList = DataServiceIoc.GetDataService<IBaseDataReadService>().GetProjectInfos(projectInfoXml, out addValidateList);
            // Each returned entry is flagged as held in memory.
            prjInfoList.ForEach(p => p.IsMemory = true);
            return prjInfoList;
        }

        /// <summary>
        /// 加载高投工程量清单文件数据
        /// </summary>
        /// <param name="projectDir">投标文件目录</param>
        /// <param name="htValidateList">高投字段集合</param>
        public static List<ProjectNumberInfo> GetHtProjInfos(string projectDir, out List<ValidateInfo> htValidateList)
        {
            // Path.Combine is used here, so projectDir need not end with a separator; the other
            // methods concatenate BaseDir and rely on one being there.
            var projectInfoXml = XElement.Load(Path.Combine(projectDir, FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName));
            List<ValidateInfo> addValidateList;
            var prjInfoList = DataServiceIoc.GetDataService<IBaseDataReadService>().GetProjectInfos(projectInfoXml, out addValidateList);
            prjInfoList.ForEach(p => p.IsMemory = true);
            // Hands back the validation entries for the parsed fields along with the project
            // infos, which are flagged as in memory.
            htValidateList = addValidateList;
            return prjInfoList;
        }

        /// <summary>
        /// 根据模板类型，获取表格的相关列配置
        /// </summary>
        /// <param name="prjFile"></param>
        /// <returns></returns>
        private static Dictionary<string, List<KeyValueItem>> LoadKeyValueGroups(BidderFileInfo prjFile)
        {
            Dictionary<string, List<KeyValueItem>> result = new Dictionary<string, List<KeyValueItem>>();
            // template.json is read from the application directory on every call.
            var templateObj = JObject.Parse(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"Resources/template.json"));
            JArray tables = null;
            // Four template types pick fixed sections. Any other type falls back to the template
            // file name: two names map to fixed sections, and any other name is used directly as
            // the section key.
            switch (prjFile.TemplateFileType)
            {
                case TemplateFileType.FResearch:
                    tables = templateObj[Constants.FResearch]["tables"] as JArray;
                    break;
                case TemplateFileType.FSurvey:
                    tables = templateObj[Constants.FSurvey]["tables"] as JArray;
                    break;
                case TemplateFileType.RdResearcScheme:
                    tables = templateObj[Constants.RdResearcScheme]["tables"] as JArray;
                    break;
                case TemplateFileType.ModelTest:
                    tables = templateObj[Constants.ModelTest]["tables"] as JArray;
                    break;
                default:
                    switch (prjFile.TemplateFileName)
                    {
                        case FileVerification.Common.Entities.Constants.HtAccessoriesWordFileName:
                            tables = templateObj[Constants.HtAccessories]["tables"] as JArray;
                            break;
                        case FileVerification.Common.Entities.Constants.HtSampleWordFileName:
                            tables = templateObj[Constants.HtSample]["tables"] as JArray;
                            break;
                        default:
                            // An unknown template file name leaves tables null, so an empty
                            // dictionary is returned.
                            if (templateObj.ContainsKey(prjFile.TemplateFileName))
                            {
                                tables = templateObj[prjFile.TemplateFileName]["tables"] as JArray;
                            }
                            break;
                    }
                    break;
            }
            if (tables != null)
            {
                foreach (var table in tables)
                {
                    // Each table needs a WordFieldName and a values object; every property of that
                    // object becomes one Key/Value pair, with the property name as Key.
                    var tableWordFieldName = table["WordFieldName"].ToString();
                    var values = table["values"];
                    var valueItems = new List<KeyValueItem>();
                    foreach (JProperty value in values)
                    {
                        valueItems.Add(new KeyValueItem() { Key = value.Name, Value = value.Value.ToString() });
                    }
                    // Dictionary.Add throws if two tables share the same WordFieldName.
                    result.Add(tableWordFieldName, valueItems);
                }
            }
            return result;
        }

        /// <summary>
        /// 判断是否是已导入的高投文件
        /// </summary>
        /// <param name="prjFile"></param>
        /// <returns></returns>
        public static bool HasImportHt(BidderFileInfo prjFile)
        {
            // Relies on BaseDir ending with a path separator, as the other concatenated paths in
            // this class do.
            return File.Exists(prjFile.BaseDir + FileVerification.Common.Entities.Constants.BidderModuleWordFileName);
        }
        #endregion
    }
}
