/*
 * Reads and writes the application's configuration data. A recent-file history is kept as a UTF-8
 * text file under the application base directory, one path per line, most recent first. Imported
 * BaseInfo items are merged into a local XML config by Id. Select lists and "input" fields are
 * read from and rebuilt into caller-supplied XElement trees, and helpers generate unique select
 * type names and Ids. Among the XML methods, only ImportBaseInfoConfigData touches disk; the
 * others change the tree in memory, and the caller decides when to save it. BuildField recomputes
 * each field's CommandName through SetLinkCommandNames before writing it.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.DataService
{
    /// <summary>
    /// Holds no fields, so each call works only from its arguments and the files under
    /// AppDomain.CurrentDomain.BaseDirectory.
    /// </summary>
    public class ConfigInfoService : IConfigInfoService
    {
        /// <summary>
        /// 获取招标文件类型对应的标段列表
        /// </summary>
        /// <returns></returns>
        public List<ProjectIndustry> GetTenderProjectConfigInfos()
        {
            // The path is made by plain concatenation, so GlobalConst.FileOfProjectConfig must be
            // relative to the base directory, which ends with a separator.
            return ProjectIndustry.GetProjectConfigFormFile(AppDomain.CurrentDomain.BaseDirectory + GlobalConst.FileOfProjectConfig);
        }
        /// <summary>
        /// 获取历史文件记录信息
        /// </summary>
        /// <returns></returns>
        public List<KeyValueItem> GetHistoryFileInfo()
        {
            // Stays empty when the history file does not exist, so callers get an empty list
            // rather than an exception.
            List<string> historyFileList = new List<string>();
            string fileConfigPath = AppDomain.CurrentDomain.BaseDirectory + GlobalConst.HistoryFileOfConfig;
            if (File.Exists(fileConfigPath))
            {
                using (StreamReader sr = new StreamReader(fileConfigPath, Encoding.UTF8))
                {
                    // Peek returns -1 only at end of stream, so every line is read, including
                    // blank ones, which become entries with an empty path.
                    while (sr.Peek() >= 0)
                    {
                        historyFileList.Add(sr.ReadLine());
                    }
                    sr.Close();
                }
            }
            return ToHistoryItems(historyFileList);
        }
        /// <summary>
        /// 增加文件历史记录
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public List<KeyValueItem> AddOpenFileHistory(string filePath)
        {
            List<string> historyFileList = new List<string>();
            string fileConfigPath = AppDomain.CurrentDomain.BaseDirectory + GlobalConst.HistoryFileOfConfig;
            if (File.Exists(fileConfigPath))
            {
                using (StreamReader sr = new StreamReader(fileConfigPath, Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        historyFileList.Add(sr.ReadLine());
                    }
                    sr.Close();
                }
                // Matching is exact and case-sensitive; an already listed path is moved to the
                // front instead of being added twice.
                if (historyFileList.Exists(x => x == filePath))
                {
                    historyFileList.Remove(filePath);
                    historyFileList.Insert(0, filePath);
                }
                else
                {
                    // Only when the list holds exactly ten entries is the oldest (index 9)
                    // dropped, so a new path still leaves ten entries with itself first.
                    if (historyFileList.Count == 10)
                    {
                        historyFileList.RemoveAt(9);
                        historyFileList.Insert(0, filePath);
                    }
                    else
                    {
                        historyFileList.Insert(0, filePath);
                    }
                }
            }
            else
            {
                // No history file yet: the new history is just this path, and the file is created
                // below.
                historyFileList.Insert(0, filePath);
            }
            // FileMode.Create creates the file or truncates an existing one, and the list is then
            // written in order, most recent first.
            using (FileStream fileStream = new FileStream(fileConfigPath,FileMode.Create,FileAccess.Write))
            {
                fileStream.SetLength(0);
                using (StreamWriter sw = new StreamWriter(fileStream, Encoding.UTF8))
                {
                    foreach (string path in historyFileList)
                    {
                        sw.WriteLine(path);
                    }
                    sw.Flush();
                    sw.Close();
                }
            }
            // Returns the same list that was written, so the caller's view matches the file.
            return ToHistoryItems(historyFileList);
        }
        /// <summary>
        /// 删除历史工程中的信息
        /// </summary>
        public List<KeyValueItem> DeleteFileHistory(string filePath)
        {
            string fileConfigPath = AppDomain.CurrentDomain.BaseDirectory + GlobalConst.HistoryFileOfConfig;
            // Reads through GetHistoryFileInfo and drops every entry equal to filePath, so
            // duplicates are all removed and the order of the rest is kept.
            List<string> historyFileList = GetHistoryFileInfo().Select(x => x.Value).Where(x => x != filePath).ToList();
            // When the file is missing, the list read above is already empty and nothing is
            // written.
            if (File.Exists(fileConfigPath))
            {
                File.WriteAllLines(fileConfigPath, historyFileList, Encoding.UTF8);
            }
            return ToHistoryItems(historyFileList);
        }

        /// <summary>
        /// 历史记录: Key 为文件名, Value 为完整路径
        /// </summary>
        private static List<KeyValueItem> ToHistoryItems(List<string> historyFileList)
        {
            // For example, "C:\docs\a.docx" becomes Key "a.docx" and Value "C:\docs\a.docx".
            return historyFileList.Select(x => new KeyValueItem { Key = Path.GetFileName(x), Value = x }).ToList();
        }
        /// <summary>
        /// 导入配置信息数据
        /// </summary>
        /// <param name="xmlPathOfImport">导入文件路径</param>
        /// <param name="xmlPathOfDest">导出路径</param>
        public void ImportBaseInfoConfigData(string xmlPathOfImport,string xmlPathOfDest)
        {
            var element = XElement.Load(xmlPathOfImport);
            if (element != null)
            {
                //加载本地的配置文件
                var verificationElementOfLocal = XElement.Load(xmlPathOfDest);

                var projectTypeList = element.Elements("ProjectType").ToList();
                if (projectTypeList != null &&projectTypeList.Count() > 0)
                {
                    foreach (var item in projectTypeList)
                    {
                        // For each imported ProjectType, the "input" items are merged before the
                        // "select" items.
                        this.ImportElements("input",item, verificationElementOfLocal);
                        this.ImportElements("select", item, verificationElementOfLocal);
                    }
                    verificationElementOfLocal.Save(xmlPathOfDest);
                }
            }
        }
        /// <summary>
        /// 根据不同类型的配置信息导入，这里有点特殊，只有input，select的节点有没有别的类型
        /// </summary>
        /// <param name="baseInfoType">配置类型</param>
        /// <param name="projectTypeElementOfImport">导入文件指定的标段</param>
        /// <param name="verificationElementOfLocal">本地配置文件根节点</param>
        private void ImportElements(string baseInfoType,XElement projectTypeElementOfImport,XElement verificationElementOfLocal)
        {
            // Takes the first BaseInfo child whose code equals baseInfoType; a project type
            // without one contributes nothing for that type.
            var baseInfoElement = projectTypeElementOfImport.Elements("BaseInfo").ToList().Where(t => t.Attribute("code") != null && t.Attribute("code").Value == baseInfoType).FirstOrDefault();
            if (baseInfoElement != null)
            {
                var itemList = baseInfoElement.Elements("item").ToList();
                if (itemList != null && itemList.Count() > 0)
                {
                    // projectTypeLocal and projectTypeItemsLocal are used without null checks. The
                    // local file must therefore already hold a ProjectType with the imported code,
                    // with a BaseInfo of the same type inside it. The imported ProjectType must
                    // also carry a code attribute.
                    var projectTypeLocal= verificationElementOfLocal.Elements("ProjectType").ToList().Where(t => t.Attribute("code") != null && t.Attribute("code").Value == projectTypeElementOfImport.Attribute("code").Value).FirstOrDefault();
                    var projectTypeItemsLocal= projectTypeLocal.Elements("BaseInfo").ToList().Where(t => t.Attribute("code") != null && t.Attribute("code").Value == baseInfoType).FirstOrDefault();
                    var baseInfoItemsLocalList = projectTypeItemsLocal.Elements("item").ToList();

                    XElement fieldOfLocal = null;
                    foreach (var itemOfImport in itemList)
                    {
                        // Items are matched on the Id attribute, so every item in both files needs
                        // an Id, and the first local match wins.
                        fieldOfLocal = baseInfoItemsLocalList == null ? null : baseInfoItemsLocalList.Where(t => t.Attribute("Id").Value == itemOfImport.Attribute("Id").Value).FirstOrDefault();
                        // A local match is updated in place; an unmatched import item is appended
                        // to the local BaseInfo. Because it already has a parent, LINQ to XML adds
                        // a copy of it.
                        if (fieldOfLocal != null)
                        {
                            //本地存在相同的Id，把导入表中的属性更新进去
                            if (fieldOfLocal.Attributes().Count() > 0)
                            {
                                // Only attributes the local item already has are overwritten. For
                                // example, local Id=5 name=A and import Id=5 name=B Type=x give
                                // name=B, with no Type added. Child elements are left as they are.
                                foreach (XAttribute attr in fieldOfLocal.Attributes())
                                {
                                    if (itemOfImport.Attribute(attr.Name) != null)
                                        fieldOfLocal.SetAttributeValue(attr.Name, itemOfImport.Attribute(attr.Name).Value);
                                }
                            }
                           
                        }
                        else
                        {
                            //本地新增Id
                            projectTypeItemsLocal.Add(itemOfImport);
                        }
                    }
                }
            }
        }
        #region 配置-源文件隐藏域
        /// <summary>
        /// 获取配置-源文件隐藏域
        /// </summary>
        /// <returns></returns>
        public static List<SelectInfo> GetSelectInfos(XElement rootEle)
        {
            List<SelectInfo> selectInfoList = new List<SelectInfo>();
            // The lists stand under the Selects node that BuildSelectInfos writes.
            var selectInfoElements = rootEle.XPathSelectElements("./Selects/select");
            // Select elements become SelectInfo objects in document order, and each one's Option
            // children become its OptionList.
            foreach (var selectInfoEle in selectInfoElements)
            {
                selectInfoList.Add(new SelectInfo
                {
                    Id = selectInfoEle.GetXmlAttributeValue("Id"),
                    Name = selectInfoEle.GetXmlAttributeValue("name"),
                    Type = selectInfoEle.GetXmlAttributeValue("Type") ,
                    LinkId = selectInfoEle.GetXmlAttributeValue("LinkId"),
                    OptionList = new ThreadSafeObservableCollection<OptionInfo>
                    (
                         selectInfoEle.Elements("Option").Select(x =>
                         {
                             // Idx is read as text and turned into an int through ToInt; options
                             // keep document order, not Idx order.
                             return new OptionInfo
                             {
                                 Value = x.GetXmlAttributeValue("Value"),
                                 Idx = x.GetXmlAttributeValue("Idx").ToInt()
                             };
                         })
                    )
                }
                );
            }
            return selectInfoList;
        }
        /// <summary>
        /// 更新配置-源文件隐藏域
        /// </summary>
        /// <param name="rootEle"></param>
        /// <param name="selectInfos"></param>
        /// <param name="isAddOrUpdate"></param>
        public static void BuildSelectInfos(XElement rootEle, IList<SelectInfo> selectInfos, bool isAddOrUpdate = false)
        {
            // A missing Selects node is created; when isAddOrUpdate is false, an existing node is
            // emptied first, so the result holds exactly selectInfos.
            XElement selectRootEle = rootEle.XPathSelectElement("./Selects");
            if (selectRootEle == null)
            {
                selectRootEle = new XElement("Selects");
                rootEle.Add(selectRootEle);

            }
            //检查是否追加更新
            else if (!isAddOrUpdate)
            {
                selectRootEle.RemoveNodes();
            }
            foreach (var selectInfo in selectInfos)
            {
                // In append mode a select with the same Id is reused; otherwise a new one is
                // added. The Id is placed inside single quotes in the XPath text.
                var selectEle = selectRootEle.XPathSelectElement($"./select[@Id='{selectInfo.Id}']");
                if (selectEle == null)
                {
                    selectEle = new XElement("select");
                    selectRootEle.Add(selectEle);
                }
                else
                {
                    // RemoveAll clears both attributes and Options, so the element is rebuilt
                    // entirely from selectInfo.
                    selectEle.RemoveAll();
                }

                // XAttribute throws on a null value, so Id, LinkId, Name, Type and every option
                // Value must be non-null.
                selectEle.Add(new XAttribute("Id", selectInfo.Id));
                selectEle.Add(new XAttribute("LinkId", selectInfo.LinkId));
                selectEle.Add(new XAttribute("name", selectInfo.Name));
                selectEle.Add(new XAttribute("Type", selectInfo.Type));
                foreach (var option in selectInfo.OptionList)
                {
                    var optionEle = new XElement("Option");
                    optionEle.Add(new XAttribute("Value", option.Value));
                    optionEle.Add(new XAttribute("Idx", option.Idx));
                    selectEle.Add(optionEle);
                }
            }
        }
        #endregion
        #region 配置-配置信息
        /// <summary>
        /// 获取配置-配置信息
        /// </summary>
        /// <returns></returns> 
        public IList<ValidateInfo> GetFields(XElement xmlElement)
        {
            List<ValidateInfo> fields = new List<ValidateInfo>();
            // Finds "input" BaseInfo items at any depth below xmlElement, not only direct
            // children.
            var itemESclElementList = xmlElement.XPathSelectElements(".//BaseInfo[@code='input']/item");
            foreach (var itemElement in itemESclElementList)
            {
                string idClue = itemElement.Parent.GetXmlAttributeValue("Id");
                //只取是配置信息的字段
                var itemChiEleList =
                    itemElement.Element("content").Elements("item").ToList();
                // Each matched item needs a content child element; its item children are the
                // fields that are collected.
                if (itemChiEleList != null && itemChiEleList.Count > 0)
                {
                    foreach (var itemChinNode in itemChiEleList)
                    {
                        // Fields are kept unique by Id across all items; the first occurrence wins
                        // and later ones are skipped.
                        if (fields.Any(a=>itemChinNode.GetXmlAttributeValue("Id")==a.Id))
                        {
                            continue;
                        }
                        else
                        {
                            ValidateInfo validateItem = new ValidateInfo();
                            validateItem = XmlHelper.XElementConvert<ValidateInfo>(validateItem, itemChinNode);
                            fields.Add(validateItem);
                        } 
                    }
                }
            }
            return fields;
        }
        /// <summary>
        /// 更新配置-配置信息
        /// </summary>
        /// <param name="rootEle"></param>
        /// <param name="fields"></param>
        /// <param name="isAddOrUpdate"></param>
        public static void BuildField(XElement rootEle, IList<ValidateInfo> fields, bool isAddOrUpdate = false)
        {
            //配置信息节点
            XElement configRootEle = rootEle.XPathSelectElement("./BaseInfo[@code='input']");
            //检查是否追加更新
            if (!isAddOrUpdate)
            {
                // The BaseInfo with code "input" must be a direct child of rootEle, because it is
                // not created here. In replace mode all its items are removed first.
                configRootEle.RemoveNodes();
            }
            // CommandName is recomputed from the current links before writing, so the written
            // value reflects the whole fields list.
            SetLinkCommandNames(fields);
            foreach (var field in fields)
            {
                // When appending, items are matched by wordfieldname, not by Id; a match is emptied
                // and rewritten, so attributes not written below are dropped from it.
                var configEle = isAddOrUpdate ? configRootEle.XPathSelectElement($"./item[@wordfieldname='{field.WordFieldName }']") : null;
                if (configEle == null)
                {
                    configEle = new XElement("item");
                    configRootEle.Add(configEle);
                }
                else
                {
                    configEle.RemoveAll();
                }
                // Id, name and Type are always written, and XAttribute rejects null, so these must
                // be set on every field.
                configEle.Add(new XAttribute("Id", field.Id));
                configEle.Add(new XAttribute("name", field.Name));
                // A null required flag is written as an empty string, and a null enabled flag as
                // "true".
                configEle.Add(new XAttribute("required", field.IsRequired??""));
                configEle.Add(new XAttribute("isSaveHistory", field.IsSaveHistory));
                configEle.Add(new XAttribute("wordfieldname", field.WordFieldName ?? ""));
                configEle.Add(new XAttribute("enabled", field.IsEnabled ?? "true"));
                // Boolean flags such as this one are written only when true, so an absent
                // attribute means false when read back.
                if (field.IsSplitWithNewLine)
                {
                    configEle.Add(new XAttribute("isSplitWithNewLine", field.IsSplitWithNewLine));
                }
                configEle.Add(new XAttribute("Type", field.Type));
                if (!string.IsNullOrEmpty(field.GroupName))
                    configEle.Add(new XAttribute("GroupName", field.GroupName));
                if (!string.IsNullOrEmpty(field.MaxLength))
                    configEle.Add(new XAttribute("MaxLength", field.MaxLength));
                if (!string.IsNullOrEmpty(field.DefaultValue))
                    configEle.Add(new XAttribute("value", field.DefaultValue));
                if (!string.IsNullOrEmpty(field.InputValid))
                    configEle.Add(new XAttribute("inputvalid", field.InputValid));
                if (!string.IsNullOrEmpty (field.TenderXmlNodePath))
                    configEle.Add(new XAttribute("tenderXmlNodePath", field.TenderXmlNodePath));
                if (!string.IsNullOrEmpty(field.TenderDyXmlNodePath))
                    configEle.Add(new XAttribute("tenderDyXmlNodePath", field.TenderDyXmlNodePath));
                // editAfterSync is written only together with syncField.
                if (!string.IsNullOrEmpty(field.SyncFieldName))
                {
                    configEle.Add(new XAttribute("syncField", field.SyncFieldName));
                    if(field.IsCanEditAfterSync)
                        configEle.Add(new XAttribute("editAfterSync", field.IsCanEditAfterSync));
                }
                if (!string.IsNullOrEmpty(field.IsCheckBox))
                    configEle.Add(new XAttribute("IsCheckBox", field.IsCheckBox));
                if (!string.IsNullOrEmpty(field.CheckBoxType))
                {
                    configEle.Add(new XAttribute("CheckBoxType", field.CheckBoxType));
                    // CheckBoxValueMember goes out only with CheckBoxType and must then be
                    // non-null.
                    configEle.Add(new XAttribute("CheckBoxValueMember", field.CheckBoxValueMember));
                }
                if (field.IsDeletedField)
                {
                    configEle.Add(new XAttribute("isDeletedField", field.IsDeletedField));
                }
                if (!string.IsNullOrEmpty(field.ValueLinkId))
                {
                    configEle.Add(new XAttribute("ValueLinkId", field.ValueLinkId));
                }
                if (!string.IsNullOrEmpty(field.ComboxLinkValue))
                {
                    configEle.Add(new XAttribute("ComboxLinkValue", field.ComboxLinkValue));
                }
                if (!string.IsNullOrEmpty(field.CommandName))
                {
                    configEle.Add(new XAttribute("CommandName", field.CommandName));
                }
                if (!string.IsNullOrEmpty(field.IsDeletedWithEmpty))
                {
                    configEle.Add(new XAttribute("IsDeletedWithEmpty", field.IsDeletedWithEmpty));
                }
                // The rich-text link value is kept only for fields whose Type equals
                // Constants.RichTextFieldType.
                if (field.Type == Constants.RichTextFieldType && !string.IsNullOrEmpty(field.RichTextFieldLinkValue))
                {
                    configEle.Add(new XAttribute("RichTextFieldLinkValue", field.RichTextFieldLinkValue));
                }
                // Like the other boolean flags, IsHtField is stored only when true.
                if (field.IsHtField)
                {
                    configEle.Add(new XAttribute("IsHtField", field.IsHtField));
                }
            }
        }
        /// <summary>
        /// 设置字段的数据联动标记(CommandName)
        /// </summary>
        /// <param name="fields"></param>
        public static void SetLinkCommandNames(IList<ValidateInfo> fields)
        {
            // Each CommandName is cleared and then rebuilt from the links. The list is scanned for
            // every field, so the work grows with the square of the field count, and a field can
            // match itself.
            foreach (var field in fields)
            {
                field.CommandName = string.Empty;
                // The "数据联动主动" mark is added when another field's ValueLinkId points at this
                // field's Id and that field has a combo or rich-text link value.
                if (fields.Any(x => x.ValueLinkId == field.Id && (!string.IsNullOrEmpty(x.ComboxLinkValue) || !string.IsNullOrEmpty(x.RichTextFieldLinkValue))))
                {
                    if (!string.IsNullOrEmpty(field.CommandName))
                    {
                        field.CommandName += ";";
                    }
                    field.CommandName += "数据联动主动";
                }
                else if (!string.IsNullOrEmpty(field.CommandName) && field.CommandName.Contains("数据联动主动"))
                {
                    field.CommandName = field.CommandName.Replace("数据联动主动", "");
                }

                // The "数据联动被动" mark is added when any field with a ValueLinkId has a DefaultValue
                // or ComboxLinkValue containing "#Name#". For example, A (Id "3", Name "金额") and B
                // (ValueLinkId "3", ComboxLinkValue "#金额#x") give A "数据联动主动;数据联动被动" and leave B
                // empty.
                if (fields.Any(x => !string.IsNullOrEmpty(x.ValueLinkId) && ((!string.IsNullOrEmpty(x.DefaultValue) && x.DefaultValue.Contains($"#{field.Name}#")) || (!string.IsNullOrEmpty(x.ComboxLinkValue) && x.ComboxLinkValue.Contains($"#{field.Name}#")))))
                {
                    if (!string.IsNullOrEmpty(field.CommandName))
                    {
                        field.CommandName += ";";
                    }
                    field.CommandName += "数据联动被动";
                }
                else if (!string.IsNullOrEmpty(field.CommandName) && field.CommandName.Contains("数据联动被动"))
                {
                    field.CommandName = field.CommandName.Replace("数据联动被动", "");
                }
            }
        }
        #endregion
        #region 文件操作
        /// <summary>
        /// 获取不重复的下拉类型名称
        /// </summary>
        /// <param name="selectList"></param>
        /// <param name="typeName"></param>
        /// <param name="sourceTypeName"></param>
        /// <returns></returns>
        public static string GetSelectTypeName(IList<SelectInfo> selectList, string typeName, string sourceTypeName = "")
        {
            // A name no select uses is returned as is; otherwise a number is appended and the
            // check recurses until it finds an unused name.
            if (selectList.FirstOrDefault(x => x.Type == typeName) == null)
                return typeName;

            var tempTypeName = typeName;
            if (string.IsNullOrEmpty(sourceTypeName))
            {
                typeName = typeName + "1";
            }
            else
            {
                // The suffix is added to the current name, not to the original. If ReplaceFirst
                // turns "T1" with source "T" into "1", then "T" and "T1" being taken gives "T1"
                // and then "T12".
                typeName = typeName + (Helper.ReplaceFirst(typeName, sourceTypeName, "").ToInt() + 1);
            }
            return GetSelectTypeName(selectList, typeName, tempTypeName);
        }
        /// <summary>
        /// 获取新的下拉信息
        /// </summary>
        /// <param name="selectList"></param>
        /// <param name="name"></param>
        /// <param name="linkId"></param>
        /// <param name="typeName"></param>
        /// <param name="opts"></param>
        /// <returns></returns>
        public static SelectInfo GetNewSelectInfo(List<SelectInfo> selectList, string name, string linkId, string typeName, List<string> opts)
        {
            // The caller's list is changed: the first select with the same linkId is removed, then
            // the new one is added at the end.
            var oldSelect = selectList.FirstOrDefault(x => x.LinkId == linkId);
            if (oldSelect != null)
                selectList.Remove(oldSelect);
            var selectInfo = new SelectInfo();
            // The new Id is one more than the largest remaining Id, so Ids "1" and "4" give "5".
            // An empty list gives "0".
            selectInfo.Id = selectList.Select(x => x.Id.ToLong() + 1).OrderByDescending(x => x).FirstOrDefault().ToString();
            selectInfo.Name = name;
            selectInfo.LinkId = linkId;
            selectInfo.Type = typeName;
            selectInfo.OptionList = new ThreadSafeObservableCollection<OptionInfo>();
            int index = 1;
            foreach (var str in opts)
            {
                // Option Idx values are numbered from 1 in the order of opts.
                selectInfo.OptionList.Add(new OptionInfo { Value = str, Idx = index++ });
            }
            selectList.Add(selectInfo);
            return selectInfo;
        }
        #endregion
        /// <summary>
        /// 获取范本列表
        /// </summary>
        /// <returns></returns>
        public List<KeyValueItem> GetRefeDocList()
        {
            List<KeyValueItem> data = new List<KeyValueItem>();
            string configPath = AppDomain.CurrentDomain.BaseDirectory + GlobalConst.RefeDocListConfigPath;

            // A missing list file yields an empty list; when it exists, its whole text is
            // deserialized as a JSON list of KeyValueItem.
            if (File.Exists (configPath))
            {
                data = JsonHelper.DeserializeList<KeyValueItem>(File.ReadAllText(configPath));
            }
            return data;
        }
    }

}
