// Reuse of one project's data in another: tab parameters, value formats, table and field matching, and the data
// XML built from them. It stands in the namespace its 010/011/022 callers import.
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.TorreTec;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Business.ProjectReuse
{
    /// <summary>
    /// Static helpers that carry one project's fields and tables into another, first from a
    /// configuration XML and a data XML, then through a JSON map of equivalent Word field names.
    /// ProjectInfosBuild and ProjectTablesBuild create empty entries and ValidateInfo records from
    /// the config. ProjectInfoCmpt and ProjectTableFieldCmpt fill those entries from the data
    /// document by XPath. GetSameWordFieldName matches the filled entries to copies of the current
    /// project's fields and returns the name map, which ProjectTableMapperDic takes to match tables
    /// and cells. The value formatters and GetSameWordFieldName read the shared
    /// ProjectFileManager.CurrentBidderFileInfo (SelectList, ValidateList, ProjectInfoList).
    /// </summary>
    public class ProjectReuseManager
    { 
        /// <summary>
        /// Builds the permit list from both sources and asks the IBaseDataReadService resolved
        /// through DataServiceIoc for the tab parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ProjectInfoTabParam> GetProjectReuseTabParam(XElement conifXelement, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList, ThreadSafeObservableCollection< ProjectTable> projectTableList)
        {
            // The list joins every distinct field ParentId with every distinct table Pid. Distinct
            // runs on each source alone, so an id used by both a field and a table appears twice.
            List<string> permitList = new List<string>();
            permitList.AddRange(projectInfoList.Select(x => x.ParentId).Distinct());
            permitList.AddRange(projectTableList.Select(x => x.Pid).Distinct());

            //项目中参数列表信息
            return DataServiceIoc.GetDataService<IBaseDataReadService>().GetProjectInfoTabParam(conifXelement, projectInfoList, permitList);
        }

        /// <summary>
        /// Rewrites projectInfo.Value in place so it fits its Type: dates must parse, yes/no
        /// descriptions become boolean text, and select values must be among the options.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FormatProjectInfoValue(ProjectNumberInfo projectInfo)
        {
            // Read before the empty check; it is only used in the select branch below.
            ThreadSafeObservableCollection<SelectInfo> selectInfos = ProjectFileManager.CurrentBidderFileInfo.SelectList;
            // Null or empty values are left as they are.
            if (string.IsNullOrEmpty(projectInfo.Value)) return;

            // Type is lowercased and null is treated as "", so a missing Type matches no branch
            // and the value is kept.
            if ((projectInfo.Type ?? "").ToLower() == ValidateTypeEnum.DateCheck.GetDescription())
            {
                DateTime dt;
                // A value that fails to parse gets " 0:00" appended and is tried again. If that
                // also fails, the value is cleared. A value that parses on the first try is kept
                // in its original text, not reformatted.
                if (!DateTime.TryParse(projectInfo.Value, out dt)) projectInfo.Value = projectInfo.Value + " 0:00";
                if (!DateTime.TryParse(projectInfo.Value, out dt))
                {
                    projectInfo.Value = "";
                    return;
                }
            }
            else if ((projectInfo.Type ?? "").ToLower() == ValidateTypeEnum.BoolCheck.GetDescription())
            {
                // Only the exact descriptions of DescriptionEnum.是 and DescriptionEnum.否 are
                // converted, to "true" and to bool.FalseString ("False") respectively. Any other
                // text under a bool type is left unchanged.
                if (projectInfo.Value == DescriptionEnum.是.GetDescription())
                {
                    projectInfo.Value = "true";
                    return;
                }
                else if (projectInfo.Value == DescriptionEnum.否.GetDescription())
                {
                    projectInfo.Value = bool.FalseString;
                    return;
                }
            }
            else if (!string.IsNullOrEmpty(projectInfo.Type)
                && selectInfos != null
                && selectInfos.Any(x => x.Type == projectInfo.Type)
                && !selectInfos.First(x => x.Type == projectInfo.Type).OptionList.Any(x => x.Value == projectInfo.Value))
            {
                // Reached only when a SelectInfo of this Type exists and its first such entry has
                // no option with this exact Value. If no SelectInfo has the Type, the value is
                // kept.
                projectInfo.Value = "";
                return;
            }
        }

        /// <summary>
        /// 项目表格对应字典
        /// </summary>
        /// <param name="tables"></param>
        /// <param name="tablesTemp"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProjectTableMapperDic(ThreadSafeObservableCollection<ProjectTable> tables, ThreadSafeObservableCollection<ProjectTable> tablesTemp
            ,Dictionary<string,string> sameWordFieldNameDic,ThreadSafeObservableCollection<ProjectTable> currentPrjTableList)
        {
            // Only reusable source tables are copied. For each one, a table of the current project
            // is found, and every source row is added to it as a new row shaped by the target's
            // columns.
            foreach (var tableTemp in tablesTemp.Where(x=>x.IsCanReuse))
            {
                ProjectTable table = null;
                // With a Code, matching goes only through sameWordFieldNameDic, in either
                // direction. A Code found in neither keys nor values leaves table null and skips
                // the source table. There is no fallback to matching by name.
                if (!string.IsNullOrEmpty(tableTemp.Code))
                {
                    string sameWordField;
                    if (sameWordFieldNameDic.TryGetValue(tableTemp.Code, out sameWordField))
                    {
                        List<ProjectTable> currentTables = currentPrjTableList.Where(x => x.Code == sameWordField).ToList();
                        // When several current tables share the mapped code, the position of this
                        // source table among all source tables with the same Code, reusable or
                        // not, picks the target. For example, the second source table with code A
                        // maps to the second current table with code B. ElementAtOrDefault yields
                        // null if there are fewer targets, and the table is skipped.
                        if (currentTables.Count > 1)
                        { //有重复时,按位置更新
                            int idxTemp = tablesTemp.Where(x => x.Code == tableTemp.Code).ToList().IndexOf(tableTemp); ;
                            table = currentTables.ElementAtOrDefault(idxTemp);
                        }
                        else
                        {
                            // With one candidate that table is used, and with none table stays
                            // null.
                            table = currentTables.FirstOrDefault();
                        }
                    }
                    else if (sameWordFieldNameDic.ContainsValue(tableTemp.Code))
                    {
                        // Reverse lookup: the key of the first entry whose value is this Code
                        // gives the current project's code.
                        sameWordField = sameWordFieldNameDic.First(x => x.Value == tableTemp.Code).Key;
                        List<ProjectTable> currentTables = currentPrjTableList.Where(x => x.Code == sameWordField).ToList();
                        if (currentTables.Count > 1)
                        {//有重复时,按位置更新
                            int idxTemp = tablesTemp.Where(x => x.Code == tableTemp.Code).ToList().IndexOf(tableTemp); ;
                            table = currentTables.ElementAtOrDefault(idxTemp);
                        }
                        else
                        {
                            table = currentTables.FirstOrDefault();
                        }
                    }
                }
                else
                {
                    // Tables without a Code are matched by the first current table with the same
                    // Name.
                    table = currentPrjTableList.FirstOrDefault(x => x.Name == tableTemp.Name);
                }

                //插入历史投标
                if (table != null && tableTemp != null && tableTemp.TabRows != null && tableTemp.TabRows.Count > 0)
                {
                    // Each source row becomes a new selected row with a fresh Guid RowId. Existing
                    // rows of the target table are kept, and the new rows are appended after them.
                    foreach (var item in tableTemp.TabRows)
                    {
                        var tabRow = new ProjectSpecializedRowInfo();
                        tabRow.RowId = System.Guid.NewGuid().ToString();
                        tabRow.IsSelected = true;
                        var tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                        // Cells follow the target's TabColumns, so source cells with no matching
                        // column are dropped and columns with no source cell get an empty-valued
                        // cell.
                        foreach (var colItem in table.TabColumns)
                        {
                            var cellInfo = new ProjectSpecializedInfo();
                            cellInfo.Type = colItem.Type;
                            cellInfo.Name = colItem.Name;
                            cellInfo.Id = colItem.Id;
                            cellInfo.WordShowIdx = colItem.WordShowIdx;
                            cellInfo.IsDefaultDataDisabled = colItem.IsDefaultDataDisabled;
                            //Id相同
                            //Name相同,Id查询不到数据时
                            //相同字段key映射value
                            var valueInfo = item.TabRows.Where(x => x.Value.Id == colItem.Id).Select(x => x.Value).FirstOrDefault();
                            // Second try, by Name, only if that Name is unambiguous in the source
                            // row. A name shared by cells with different Ids is not used, so a
                            // value cannot be taken from the wrong one.
                            if (valueInfo == null)
                            {
                                valueInfo = item.TabRows.Where(x => x.Value.Name == colItem.Name && !item.TabRows.Any(y => y.Value.Name == x.Value.Name && y.Value.Id != x.Value.Id)).Select(x => x.Value).FirstOrDefault();
                            }
                            if (valueInfo == null)
                            {
                                // Last try: the source cell Id and the column Id are linked by
                                // sameWordFieldNameDic in either direction.
                                valueInfo = item.TabRows.Where(x => (sameWordFieldNameDic.ContainsKey(x.Value.Id) && sameWordFieldNameDic[x.Value.Id] == colItem.Id)
                                || (sameWordFieldNameDic.ContainsKey(colItem.Id) && sameWordFieldNameDic[colItem.Id] == x.Value.Id)
                                ).Select(x => x.Value).FirstOrDefault();
                            }
                            // A non-empty source Type replaces the column's Type. The value is
                            // copied raw, without FormatProjectSpecializedInfoValue.
                            if (valueInfo != null)
                            {
                                if (!string.IsNullOrEmpty(valueInfo.Type))
                                cellInfo.Type = valueInfo.Type;
                                cellInfo.Value = valueInfo.Value;
                            }

                            // Cells are keyed by column Id, which is the key the Id lookup above
                            // relies on for reused rows.
                            tabRows.Add(colItem.Id, cellInfo);
                        }

                        tabRow.TabRows = tabRows;
                        tabRow.PrjTable = table;
                        // The row keeps a back reference to its table through PrjTable.
                        table.TabRows.Add(tabRow);
                    }

                    // Reused tables show the selection column and are locked for editing.
                    table.IsShowSelect = true;
                    table.IsDisabledEdit = true;
                    tables.Add(table);
                }
            }
        }

        /// <summary>
        /// 相同word字段名的key
        /// </summary>
        /// <param name="prjInfos"></param>
        /// <param name="prjInfosTemp"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string,string> GetSameWordFieldName(ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, ThreadSafeObservableCollection<ProjectNumberInfo> prjInfosTemp,string jsonFilePath)
        {
            // The JSON file holds a flat string-to-string map of equivalent Word field names or
            // table codes. Lookups use it both key-to-value and value-to-key.
            var sameWordFieldNameDic = JsonHelper.ConvertToObjectFromFile<Dictionary<string, string>>(jsonFilePath);

            // A serialize/deserialize round trip gives fresh ProjectNumberInfo objects. Values set
            // on the matched items therefore do not write into
            // CurrentBidderFileInfo.ProjectInfoList itself.
            var projNoList = JsonHelper.Deserialize<ThreadSafeObservableCollection<ProjectNumberInfo>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList));
            foreach (var prjInfoTemp in prjInfosTemp)
            {
                ProjectNumberInfo item = null;
                // Fields with a WordFieldName match only through the map, in either direction,
                // taking the first current field with the mapped name. Fields without one match by
                // Name.
                if (!string.IsNullOrEmpty(prjInfoTemp.WordFieldName))
                {
                    string sameWordField;
                    if (sameWordFieldNameDic.TryGetValue(prjInfoTemp.WordFieldName, out sameWordField))
                    {
                        item = projNoList.FirstOrDefault(x => x.WordFieldName == sameWordField);
                    }
                    else if(sameWordFieldNameDic.ContainsValue(prjInfoTemp.WordFieldName))
                    {
                        sameWordField = sameWordFieldNameDic.First(x => x.Value == prjInfoTemp.WordFieldName).Key;
                        item = projNoList.FirstOrDefault(x => x.WordFieldName == sameWordField);
                    }
                }
                else
                {
                    item = projNoList.FirstOrDefault(x => x.Name == prjInfoTemp.Name);
                }
                // Only source fields with a non-empty value are carried over. After
                // FormatProjectInfoValue the copied value may end up empty, for example an
                // unparseable date or an option not in the list, yet the item is still added and
                // selected.
                if (item != null && !string.IsNullOrEmpty(prjInfoTemp.Value))
                {
                    item.Value = prjInfoTemp.Value;
                    FormatProjectInfoValue(item);
                    item.IsSelected = true;
                    prjInfos.Add(item);
                }
            }
            // The same map is returned so ProjectTableMapperDic can apply it to table codes and
            // column Ids.
            return sameWordFieldNameDic;
        }

        /// <summary>
        /// 下拉选项信息
        /// </summary>
        /// <param name="selectInfos"></param>
        /// <param name="selectList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SelectListUpdate(ThreadSafeObservableCollection<SelectInfo> selectInfos,List<XElement> selectList)
        {
            // Each select element is converted into a SelectInfo. It is added only when its Id is
            // new to selectInfos and it has at least one opts child, so entries already present
            // keep their options.
            foreach (var item in selectList)
            {
                var selectInfo = new SelectInfo();
                XmlHelper.XElementConvert(selectInfo, item);

                var select = selectInfos.FirstOrDefault(a => a.Id == selectInfo.Id);
                if (select != null)
                {
                    continue;
                }

                var elements = item.Elements("opts").ToList();
                if (elements == null || elements.Count == 0)
                {
                    continue;
                }

                // Each opts child is converted into an OptionInfo. Their order in the XML becomes
                // the order of OptionList.
                ThreadSafeObservableCollection<OptionInfo> options = new ThreadSafeObservableCollection<OptionInfo>();
                foreach (var element in elements)
                {
                    var tabInfo = new OptionInfo();
                    XmlHelper.XElementConvert(tabInfo, element);

                    options.Add(tabInfo);
                }
                selectInfo.OptionList = options;

                selectInfos.Add(selectInfo);
            }
        }

        /// <summary>
        /// word2提供的需要合成的表格
        /// </summary>
        /// <param name="tablesTemp">表格</param>
        /// <param name="dataDoc">表格数据信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProjectTableFieldCmpt(ThreadSafeObservableCollection<ProjectTable> tablesTemp, XDocument dataDoc, bool isShowSelectAndDisabled = true)
        {
            // For each table, index tells ProjectTableFileCmptMethod which rows belong to it. A
            // Code used by one table gives -1, meaning all rows. With duplicates, index is the
            // 1-based position among tables sharing the Code; for example, the third of three
            // tables coded T gets 3.
            foreach (var projectTabInfo in tablesTemp)
            {
                var tabInfos = tablesTemp.Where(x => x.Code == projectTabInfo.Code).ToList();
                int index = -1;
                //找到第几个
                if (tabInfos.Count > 1)
                {
                    index = tabInfos.IndexOf(projectTabInfo) + 1;
                }

                ProjectTableFileCmptMethod(dataDoc, projectTabInfo, index, isShowSelectAndDisabled);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProjectTableFileCmptMethod(XDocument dataDoc, ProjectTable projectTabInfo, int index,bool isShowSelectAndDisabled = true)
        {
            XElement nodeRaw = null;
            // The node is found by XmlNodePath if set, otherwise by a Bookmark element whose Name
            // equals the table Code. With neither, or with no matching node, nothing is added.
            if (!string.IsNullOrEmpty(projectTabInfo.XmlNodePath))
            {
                nodeRaw = dataDoc.XPathSelectElement(projectTabInfo.XmlNodePath);
            }
            else if (!string.IsNullOrEmpty(projectTabInfo.Code))
            {
                nodeRaw = dataDoc.XPathSelectElement( "//Bookmark[@Name='" + projectTabInfo.Code + "']");
            }

            if (nodeRaw != null)
            {
                // Only direct tr children of the node are read as rows.
                var tabNodes = nodeRaw.Elements("tr");
                foreach (var node in tabNodes)
                {
                    if (index != -1)
                    {
                        // With an index, a row is kept only if it has a td whose ID attribute is
                        // "1" and whose text equals the index. For example, index 2 keeps rows
                        // whose first-column cell reads "2", which separates rows of tables
                        // sharing one bookmark.
                        if (!node.Elements().Any(x => x.Name == "td" && XmlHelper.GetXmlAttributeValue(x, "ID") == "1" && x.Value == index.ToString())) continue;
                    }

                    var tabRow = new ProjectSpecializedRowInfo();
                    tabRow.RowId = System.Guid.NewGuid().ToString();
                    tabRow.IsSelected = true;
                    var tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                    foreach (var colItem in projectTabInfo.TabColumns)
                    {
                        var cellInfo = new ProjectSpecializedInfo();
                        cellInfo.Name = colItem.Name;
                        cellInfo.Id = colItem.Id;
                        cellInfo.WordShowIdx = colItem.WordShowIdx;
                        cellInfo.IsDefaultDataDisabled = colItem.IsDefaultDataDisabled;
                        // The cell value is the text of the td whose ID attribute equals the
                        // column Name, not its Id. It is null when no such td exists. Type is not
                        // set here.
                        cellInfo.Value = node.Elements("td").Where(x => XmlHelper.GetXmlAttributeValue(x, "ID") == colItem.Name).Select(x => x.Value).FirstOrDefault();
                        tabRows.Add(colItem.Id, cellInfo);
                    }
                    tabRow.TabRows = tabRows;
                    // The flags are set inside the row loop, so a table that receives no rows
                    // keeps its previous IsShowSelect and IsDisabledEdit.
                    if (isShowSelectAndDisabled)
                    {
                        projectTabInfo.IsShowSelect = true;
                        projectTabInfo.IsDisabledEdit = true;
                    }
                    tabRow.PrjTable = projectTabInfo;
                    // Rows are appended, so TabRows must already exist, as ProjectTablesBuild
                    // creates it.
                    projectTabInfo.TabRows.Add(tabRow);
                }
            }
        }

        /// <summary>
        /// word2提供的需要合成
        /// </summary>
        /// <param name="prjInfosTemp"></param>
        /// <param name="validateInfos"></param>
        /// <param name="dataDoc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProjectInfoCmpt(ThreadSafeObservableCollection<ProjectNumberInfo> prjInfosTemp, ThreadSafeObservableCollection<ValidateInfo> validateInfos, XDocument dataDoc)
        {
            // Each field is filled from the data document through the ValidateInfo with the same
            // Id. Fields without one, or whose IsEnabled is exactly "False", keep their current
            // value.
            foreach (var prjInfo in prjInfosTemp)
            {
                var validate = validateInfos.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (validate != null && validate.IsEnabled != bool.FalseString )
                {
                    XElement nodeRaw = null;
                    if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        nodeRaw = dataDoc.XPathSelectElement(validate.XmlNodePath);
                    }
                    // Lookup order: XmlNodePath, then a Bookmark named by WordFieldName, then a
                    // CheckBox with that name. The first node found wins.
                    if (nodeRaw == null)
                    {
                        nodeRaw = dataDoc.XPathSelectElement("//Bookmark[@Name='" + validate.WordFieldName + "']");
                    }
                    if (nodeRaw == null)
                    {
                        nodeRaw = dataDoc.XPathSelectElement("//CheckBox[@Name='" + validate.WordFieldName + "']");
                    }

                    if (nodeRaw != null)
                    {
                        // XElement.Value joins all descendant text, so a node with child elements
                        // yields their text run together.
                        prjInfo.Value = nodeRaw.Value;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProjectTablesBuild(ThreadSafeObservableCollection<ProjectTable> tablesTemp, ThreadSafeObservableCollection<ValidateInfo> validateInfos
            , List<TableValidate> tableValidateInfos, XDocument configDoc)
        {
            // Table definitions come only from /Template/PrjInfoValidate/Table. Each new one adds
            // a ProjectTable to tablesTemp, its columns' ValidateInfo records to validateInfos,
            // and a TableValidate to tableValidateInfos.
            var tables = configDoc.XPathSelectElements("/Template/PrjInfoValidate/Table").ToList();
            if (tables != null && tables.Count > 0)
            {
                // Tables whose Id attribute is already in tablesTemp are skipped so the earlier
                // entry stands. So is any table whose IsEnabled attribute is not exactly "true". A
                // table without an Id attribute never counts as already present.
                foreach (var item in tables)
                {
                    //相同的不加载(以选择的为准)
                    if (tablesTemp.FirstOrDefault(a => item.Attribute("Id") != null && a.Id == item.Attribute("Id").Value) != null || item.GetXmlAttributeValue("IsEnabled") != "true")
                        continue;

                    var tabInfo = new ProjectTable();
                    var tableValidateInfo = new TableValidate();
                    XmlHelper.XElementConvert(tabInfo, item);
                    // Each Validate child is converted twice from the same element: into a
                    // ValidateInfo shared with the field checks, and into a column of the table.
                    var validates = item.Elements("Validate");
                    if (validates != null)
                    {
                        var tabColumns = new List<ProjectSpecializedInfo>();
                        foreach (var itemValidate in validates)
                        {
                            var validate = new ValidateInfo();
                            XmlHelper.XElementConvert(validate, itemValidate);
                            validateInfos.Add(validate);
                            var tabColumn = new ProjectSpecializedInfo();
                            XmlHelper.XElementConvert(tabColumn, itemValidate);
                            tabColumns.Add(tabColumn);
                        }
                        tabInfo.TabColumns = tabColumns;
                    }
                    // Rows start empty and are filled later by ProjectTableFileCmptMethod.
                    tabInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tabInfo.IsShowSelect = true;
                    tabInfo.IsDisabledEdit = true;
                    tablesTemp.Add(tabInfo);

                    // The TableValidate is converted from the same table element as the
                    // ProjectTable.
                    XmlHelper.XElementConvert(tableValidateInfo, item);
                    tableValidateInfos.Add(tableValidateInfo);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XDocument ProjectInfosBuild(ThreadSafeObservableCollection<ProjectNumberInfo> prjInfosTemp
            , ThreadSafeObservableCollection<ValidateInfo> validateInfos,  string configFilePath, string projectDir = "")
        {
            // The loaded config is also returned; its /Template/PrjInfoValidate/Table elements are
            // the shape ProjectTablesBuild reads.
            XDocument configDoc = XDocument.Load(configFilePath);

            var parentIds = configDoc.XPathSelectElements("//Validates");
            if (parentIds != null && parentIds.Count() > 0)
            {
                foreach (var item in parentIds)
                {
                    // The field group id is the Id of the nearest ParentItems ancestor, or null
                    // when there is none.
                    var id = item.Ancestors("ParentItems").Select(x => XmlHelper.GetXmlAttributeValue(x, "Id")).FirstOrDefault();
                    foreach (var element in item.Elements("Validate"))
                    {
                        var tabInfo = ConvertProjectNumberInfo(element);

                        var validate = new ValidateInfo();
                        validate = XmlHelper.XElementConvert(validate, element);

                        // Every Validate is recorded, disabled ones included. Only fields whose
                        // IsEnabled is not exactly "False" become entries, with Value cleared so
                        // ProjectInfoCmpt can fill it.
                        validateInfos.Add(validate);

                        if (validate.IsEnabled != bool.FalseString)
                        {
                            tabInfo.ParentId = id;
                            tabInfo.IsSelected = true;
                            tabInfo.Value = "";
                            prjInfosTemp.Add(tabInfo);
                        }
                    }
                }
            }
            List<ValidateInfo> oldValidates = null;
            // When the project folder has htprojinfo.xml, its enabled validations with a matching
            // field Id are added as well. Ids already taken from the config are not checked, so
            // the same Id can appear in both lists.
            if (!string.IsNullOrEmpty(projectDir) && System.IO.File.Exists(System.IO.Path.Combine(projectDir, "htprojinfo.xml")))
            {
                var tabInfos = TorreTecManager.GetHtProjInfos(projectDir, out oldValidates);

                foreach (var item in oldValidates)
                {
                    if (item.IsEnabled != bool.FalseString)
                    {
                        var tabInfo = tabInfos.FirstOrDefault(x => x.Id == item.Id);
                        if (tabInfo != null)
                        {
                            tabInfo.IsSelected = true;
                            tabInfo.Value = "";
                            validateInfos.Add(item);
                            prjInfosTemp.Add(tabInfo);
                        }
                    }
                }
            }
            return configDoc;
        }

        /// <summary>
        /// 将xml节点转换为ProjectNumberInfo
        /// </summary>
        /// <param name="item">xml节点，例如<Validate Id="JSD" Name="技术暗标模板版本" Value="[Word文档V4.2-20150506]" Desc="与官方网站下载的模板版本信息一致(示例：[Word文档V4.2-20150506])" IsEnabled="true" WordFieldName="Word01"/></param>
        /// <returns>ProjectNumberInfo</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProjectNumberInfo ConvertProjectNumberInfo(XElement item)
        {
            // Copies attributes into every writable property whose name matches an attribute,
            // ignoring case. Attributes with no matching property are ignored.
            var projNo = new ProjectNumberInfo();
            foreach (var property in projNo.GetType().GetProperties().Where(x => x.CanWrite))
            {
                var attr = item.GetXmlAttributeIgnoreCase(property.Name);
                if (attr != null)
                {
                    if (property.PropertyType == typeof(bool))
                    {
                        // A bool that fails to parse becomes false, since TryParse leaves the out
                        // value at its default.
                        bool val = false;
                        bool.TryParse(attr.Value, out val);
                        property.SetValue(projNo, val);
                        continue;
                    }
                    else if (property.PropertyType == typeof(int))
                    {
                        // An int that fails to parse becomes 0.
                        int val = 0;
                        int.TryParse(attr.Value, out val);
                        property.SetValue(projNo, val);
                        continue;
                    }
                    else if (property.PropertyType == typeof(decimal) || (property.PropertyType == typeof(decimal?) && !string.IsNullOrEmpty(attr.Value)))
                    {
                        // decimal, and decimal? with a non-empty attribute, are parsed; failure
                        // gives 0. An empty attribute on a decimal? is skipped below, leaving the
                        // property null.
                        decimal val = new decimal();
                        decimal.TryParse(attr.Value, out val);
                        property.SetValue(projNo, val);
                        continue;
                    }
                    else if (property.PropertyType == typeof(decimal?))
                    {
                        continue;
                    }

                    // Every other writable property receives the raw attribute text.
                    property.SetValue(projNo, attr.Value);
                }
            }
            return projNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FormatProjectSpecializedInfoValue(ProjectSpecializedInfo projectInfo)
        {
            // Works like FormatProjectInfoValue on a table cell. When the cell has no Type, it
            // uses the Type of the first ValidateList entry in CurrentBidderFileInfo with the
            // cell's Id.
            var selectInfos = ProjectFileManager.CurrentBidderFileInfo.SelectList;
            if (string.IsNullOrEmpty(projectInfo.Value)) return;
            string type = projectInfo.Type;
            if(string.IsNullOrEmpty(type))
            {
                type = ProjectFileManager.CurrentBidderFileInfo.ValidateList.Where(x => x.Id == projectInfo.Id).Select(x => x.Type).FirstOrDefault();
            }

            if ((type ?? "").ToLower() == ValidateTypeEnum.DateCheck.GetDescription())
            {
                DateTime dt;
                // As for fields: append " 0:00" on a failed parse, clear on a second failure, and
                // keep the original text on success.
                if (!DateTime.TryParse(projectInfo.Value, out dt)) projectInfo.Value = projectInfo.Value + " 0:00";
                if (!DateTime.TryParse(projectInfo.Value, out dt))
                {
                    projectInfo.Value = "";
                    return;
                }
            }
            else if ((type ?? "").ToLower() == ValidateTypeEnum.BoolCheck.GetDescription())
            {
                // Yes/no descriptions become "true" or "False"; other text is kept.
                if (projectInfo.Value == DescriptionEnum.是.GetDescription())
                {
                    projectInfo.Value = "true";
                    return;
                }
                else if (projectInfo.Value == DescriptionEnum.否.GetDescription())
                {
                    projectInfo.Value = bool.FalseString;
                    return;
                }
            }
            else if (!string.IsNullOrEmpty(type)
                && selectInfos != null
                && selectInfos.Any(x => x.Type == type)
                && !selectInfos.First(x => x.Type == type).OptionList.Any(x => x.Value == projectInfo.Value))
            {
                // A value outside the options of the first SelectInfo with this type is cleared.
                // Types without any SelectInfo keep their value.
                projectInfo.Value = "";
                return;
            }
        }
    }
}
