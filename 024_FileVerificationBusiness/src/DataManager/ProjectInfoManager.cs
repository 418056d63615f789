/*
 * Decides which project-number fields an edit page shows from linked validation rules, loads field
 * values and table data from XML files, stores the tenderer and agency details in a config XML,
 * reads field values out of a tender XML, and fills formatted table cells. The two public
 * SetProjectInfoVisible overloads pick the rules that have a LinkID and a matching field, then
 * hand them to SetAllProjectInfoVisible. That method shows or hides each field and, when asked,
 * calls SetChildVisible, which walks down the chain of dependent fields recursively. All members
 * are static and keep no state of their own; they change the lists and objects passed in, and the
 * file methods read or write the XML at the given paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.IDataService;
using System.Xml.Linq;
using System.Xml;
using FileVerification.Common.Entities;
using System.IO;

namespace FileVerification.Business.DataManager
{
    /// <summary>
    /// 编辑页面项目编号管理器
    /// </summary>
    public class ProjectInfoManager
    {
        #region 编辑页面项目编号显示逻辑
        /// <summary>
        /// 根据列表字段验证——根据验证来设置项目编号界面显示
        /// </summary>
        public static void SetProjectInfoVisible(BidderFileInfo prjFileInfo, IList<ProjectNumberInfo> projectInfoList)
        {
            if (projectInfoList == null) return;
            // Only rules with a non-empty LinkID whose Id names an entry of
            // prjFileInfo.ProjectInfoList take part. Their visibility is applied to
            // projectInfoList, which is passed separately and is not used as a fallback list.
            var validateInfoLists = prjFileInfo.ValidateList.Where(a => !string.IsNullOrEmpty(a.LinkID) && prjFileInfo.ProjectInfoList.Any(y => y.Id == a.Id)).ToList();
            SetAllProjectInfoVisible(validateInfoLists, projectInfoList);
        }

        /// <summary>
        /// 根据验证来设置项目编号界面显示
        /// </summary>
        public static void SetProjectInfoVisible(ProjectEditInfo editInfo, bool addIfNotExist = false)
        {
            if (editInfo == null) return;
            // Rules are filtered against AllProjectNumberList, but visibility is applied to
            // ProjectNumberList, with the full list as fallback. addIfNotExist lets fields that
            // become visible be added to ProjectNumberList.
            var validateInfoLists = editInfo.ValidateList.Where(a => !string.IsNullOrEmpty(a.LinkID) && editInfo.AllProjectNumberList.Any(y => y.Id == a.Id)).ToList();
            SetAllProjectInfoVisible(validateInfoLists, editInfo.ProjectNumberList, editInfo.AllProjectNumberList, addIfNotExist);
        }

        /// <summary>
        /// 根据验证信息和字段信息设置字段的隐藏或者显示
        /// </summary>
        private static void SetAllProjectInfoVisible(IList<ValidateInfo> validateList, IList<ProjectNumberInfo> projectList, IList<ProjectNumberInfo> allProjectList = null, bool addIfNotExist = false)
        {
            // If the visible list is null or empty, the full list stands in for it, so every
            // lookup below goes to that one list.
            if ((projectList == null || projectList.Count == 0) && allProjectList != null)
                projectList = allProjectList;
            foreach (var item in validateList)
            {
                // Rules with a ComboxLinkValue are skipped entirely, so their IsHide and their
                // field's state stay as they were.
                if (string.IsNullOrEmpty(item.ComboxLinkValue)) // 表示不是下拉框类型的验证，需按照之前那种方式进行处理
                {
                    //父字段的联系Id
                    var linkIds = item.LinkID.Split('|').Where(a => !string.IsNullOrEmpty(a)).ToArray();
                    // A parent must be visible, have one of the linked ids, and have a Value that
                    // equals LinkValue or contains it as one of its ',' or '|' pieces. For
                    // example, a parent Value of "x,y" matches a LinkValue of "y".
                    var parent = projectList == null ? null : projectList.FirstOrDefault(a => linkIds.Contains(a.Id) && !a.IsHide && (a.Value == item.LinkValue || (!string.IsNullOrEmpty(a.Value) && a.Value.Split(new char[] { ',', '|' }).Contains(item.LinkValue))));
                    var linkValues = !string.IsNullOrEmpty(item.LinkValue) ? item.LinkValue.Split(new char[] { '|' }) : null;
                    // A LinkValue such as "1|2" lists several accepted values. The first search
                    // compares the whole string "1|2", so each piece is also tried alone for an
                    // exact match, and the first visible parent found wins.
                    if (parent == null && linkValues != null && linkValues.Length > 1)
                    {
                        foreach (var linkValue in linkValues)
                        {
                            parent = projectList == null ? null : projectList.FirstOrDefault(a => linkIds.Contains(a.Id) && a.Value == linkValue && !a.IsHide);
                            if (parent != null)
                                break;
                        }
                    }
                    // The same two searches are repeated on the full list, so a matching parent
                    // that is not in the visible list still makes the field visible.
                    if (parent == null && allProjectList != null)
                    {
                        parent = allProjectList.FirstOrDefault(a => linkIds.Contains(a.Id) && !a.IsHide && (a.Value == item.LinkValue || (!string.IsNullOrEmpty(a.Value) && a.Value.Split(new char[] { ',', '|' }).Contains(item.LinkValue))));
                        if (parent == null && linkValues != null && linkValues.Length > 1)
                        {
                            foreach (var linkValue in linkValues)
                            {
                                parent = allProjectList.FirstOrDefault(a => linkIds.Contains(a.Id) && a.Value == linkValue && !a.IsHide);
                                if (parent != null)
                                    break;
                            }
                        }
                    }
                    if (parent != null)
                    {
                        item.IsHide = false;
                        // The field is looked up in the visible list first and in the full list
                        // only when it is absent there.
                        var projectInfoNo = projectList.FirstOrDefault(a => a.Id == item.Id) == null && allProjectList != null ? allProjectList.FirstOrDefault(a => a.Id == item.Id) : projectList.FirstOrDefault(a => a.Id == item.Id);
                        if (projectInfoNo != null)
                        {
                            // IsValueChange is raised only on the hidden-to-shown transition, not
                            // when the field was already visible.
                            if (projectInfoNo.IsHide)
                            {
                                projectInfoNo.IsValueChange = true;
                            }
                            projectInfoNo.IsHide = false;
                            // With addIfNotExist, a field missing from the visible list is
                            // appended only when its own LinkID equals the Id of an entry already
                            // in that list. Its dependents are then re-evaluated recursively.
                            if (addIfNotExist && !projectList.Any(x => x.Id == projectInfoNo.Id) && projectList.Any(x => x.Id == projectInfoNo.LinkID))
                            {
                                projectList.Add(projectInfoNo);
                                SetChildVisible(projectInfoNo, validateList, projectList, allProjectList);
                            }
                        }
                    }
                    else
                    {
                        // No visible parent matched the rule, so the field is hidden and its value
                        // may be reset to the rule's DefaultValue.
                        var projectInfoNo = projectList.FirstOrDefault(a => a.Id == item.Id) == null && allProjectList != null ? allProjectList.FirstOrDefault(a => a.Id == item.Id) : projectList.FirstOrDefault(a => a.Id == item.Id);
                        if (projectInfoNo != null)
                        {
                            if (!string.IsNullOrEmpty(item.LinkID))
                            {
                                // For links that include Constants.PROJECT_STATIC_DataID, the
                                // value is reset only if no linked field has a non-empty Value
                                // that occurs as a substring of LinkValue. Otherwise the current
                                // value is kept.
                                if (item.LinkID.Contains(Constants.PROJECT_STATIC_DataID))
                                {
                                    var value = true;
                                    // Linked fields are matched on the whole LinkID or on any of
                                    // its '|' pieces. Only the visible list is searched here.
                                    var validateInfoLinks = projectList.Where(a => a.Id == item.LinkID || item.LinkID.Split('|').Contains(a.Id)).ToList();
                                    foreach (var validateInfoLink in validateInfoLinks)
                                    {
                                        var projectInfo = projectList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                                        if (projectInfo != null && !string.IsNullOrEmpty(projectInfo.Value) && item.LinkValue.Contains(projectInfo.Value))
                                        {
                                            value = false;
                                        }
                                    }
                                    if (value)
                                    {
                                        projectInfoNo.Value = item.DefaultValue;
                                    }
                                }
                                else
                                {
                                    // For every other link, hiding always resets the value to the
                                    // rule's DefaultValue.
                                    projectInfoNo.Value = item.DefaultValue;
                                }
                            }
                            // IsValueChange is flagged only on the shown-to-hidden transition.
                            if (!projectInfoNo.IsHide)
                            {
                                projectInfoNo.IsValueChange = true;
                            }
                            projectInfoNo.IsHide = true;
                            // The field is now hidden, so SetChildVisible hides every field whose
                            // rule links to it, and their dependents in turn.
                            if (addIfNotExist)
                            {
                                SetChildVisible(projectInfoNo, validateList, projectList, allProjectList);
                            }
                        }
                        // The rule is marked hidden even when no field entry with its Id was
                        // found.
                        item.IsHide = true;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a parent's visibility down to the fields whose rules link to it. Hidden children
        /// get their rule's DefaultValue, shown children are added from allProjectList when
        /// missing, and each changed child is processed recursively.
        /// </summary>
        private static void SetChildVisible(ProjectNumberInfo parentInfo, IList<ValidateInfo> validateList, IList<ProjectNumberInfo> projectList, IList<ProjectNumberInfo> allProjectList)
        {
            // A child rule links to the parent when its LinkID equals the parent Id or one of its
            // '|' pieces does.
            var childValidates = validateList.Where(x => x.LinkID == parentInfo.Id || x.LinkID.Split('|').Contains(parentInfo.Id)).ToList();
            if (childValidates.Count == 0) return;
            // Despite its name, `show` holds the rules whose fields are to be hidden. A hidden
            // parent hides all of them. Otherwise a child is hidden when its LinkValue differs
            // from the parent Value and either the parent Value is empty, or both values are
            // non-empty and neither one's ',' or '|' pieces contain the other. For example, parent
            // "A" with LinkValue "A|B" stays shown, and an empty LinkValue with a non-empty parent
            // stays shown.
            var show = parentInfo.IsHide ? childValidates : childValidates.Where(x => x.LinkValue != parentInfo.Value && (string.IsNullOrEmpty(parentInfo.Value) || (!string.IsNullOrEmpty(x.LinkValue) && !parentInfo.Value.Split(new char[] { ',', '|' }).Contains(x.LinkValue) && !x.LinkValue.Split(new char[] { ',', '|' }).Contains(parentInfo.Value)))).ToList();
            var hideIds = show.Select(x => x.Id).ToArray();
            // Only fields that are currently visible are hidden. Already hidden ones are skipped,
            // which also stops the recursion along those branches.
            foreach (var item in projectList.Where(x => !x.IsHide && hideIds.Contains(x.Id)))
            {
                item.IsHide = true;
                // The reset value is the DefaultValue of the first hiding rule with the same Id,
                // or null if that rule has none.
                item.Value = show.Where(x => x.Id == item.Id).Select(x => x.DefaultValue).FirstOrDefault();
                SetChildVisible(item, validateList, projectList, allProjectList);
            }
            // The remaining child rules are shown. A missing field is taken from allProjectList
            // and appended, a hidden one is unhidden, and fields that are already visible are left
            // alone and not revisited.
            foreach (var childProj in childValidates.Except(show))
            {
                var proj = projectList.FirstOrDefault(x => x.Id == childProj.Id);
                if (proj == null)
                {
                    var findProj = allProjectList.FirstOrDefault(x => x.Id == childProj.Id);
                    if (findProj != null)
                    {
                        findProj.IsHide = false;
                        projectList.Add(findProj);
                        SetChildVisible(findProj, validateList, projectList, allProjectList);
                    }
                }
                else if (proj.IsHide)
                {
                    proj.IsHide = false;
                    SetChildVisible(proj, validateList, projectList, allProjectList);
                }
            }
        }
        #endregion

        #region 项目编号数据文件操作
        /// <summary>
        /// 从文件里面加载项目编号数据
        /// </summary>
        public static ThreadSafeObservableCollection<ProjectNumberInfo> GetAllModel(String xmlPath)
        {
            // Returns null when the file does not exist. It returns an empty collection when the
            // ProjectInfo/ProjectNumberDataList node is missing or has no children.
            XmlDocument xmlDoc = new XmlDocument();
            if (System.IO.File.Exists(xmlPath))
            {
                using (XmlReader reader = XmlReader.Create(xmlPath))
                {
                    xmlDoc.Load(reader);
                }
            }
            else
            {
                return null;
            }
            var nodeProject = xmlDoc.SelectSingleNode("ProjectInfo/ProjectNumberDataList");
            var projectList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            if (nodeProject != null && nodeProject.ChildNodes.Count > 0)
            {
                foreach (XmlNode node in nodeProject)
                {
                    // Each child of the list node becomes one entry. A missing Id, Name, Value or
                    // ParentId attribute leaves that property at its default. IsHide is not read
                    // here; the other GetAllModel overload reads it.
                    ProjectNumberInfo projectNumberInfo = new ProjectNumberInfo();
                    if (node.Attributes["Id"] != null)
                    {
                        projectNumberInfo.Id = node.Attributes["Id"].Value;
                    }
                    if (node.Attributes["Name"] != null)
                    {
                        projectNumberInfo.Name = node.Attributes["Name"].Value;
                    }
                    if (node.Attributes["Value"] != null)
                    {
                        projectNumberInfo.Value = node.Attributes["Value"].Value;
                    }
                    if (node.Attributes["ParentId"] != null)
                    {
                        projectNumberInfo.ParentId = node.Attributes["ParentId"].Value;
                    }
                    projectList.Add(projectNumberInfo);
                }
            }

            return projectList;
        }

        /// <summary>
        /// 根据传入的集合的值加载其他的对象
        /// </summary>
        public static void GetAllModel(String xmlPath, ThreadSafeObservableCollection<ProjectNumberInfo> projectList)
        {
            // Overlays saved values onto an existing list. It does nothing for an empty or null
            // list or a missing file.
            if (projectList == null || projectList.Count == 0) return;
            XmlDocument xmlDoc = new XmlDocument();
            if (System.IO.File.Exists(xmlPath))
            {
                using (XmlReader reader = XmlReader.Create(xmlPath))
                {
                    xmlDoc.Load(reader);
                }
            }
            else
            {
                return;
            }

            foreach (var item in projectList)
            {
                // Each item is matched to a ProjectNumber element by its Id attribute. Items
                // without a match keep their current Value and IsHide.
                XmlNode nodeProject = xmlDoc.SelectSingleNode(string.Format("ProjectInfo/ProjectNumberDataList/ProjectNumber[@Id='{0}']", item.Id));
                if (nodeProject != null)
                {
                    if (nodeProject.Attributes["Value"] != null)
                    {
                        item.Value = nodeProject.Attributes["Value"].Value;
                    }
                    if (nodeProject.Attributes["IsHide"] != null)
                    {
                        bool temp = false;
                        // An IsHide text that does not parse as a boolean yields false, so the
                        // item becomes visible.
                        bool.TryParse(nodeProject.Attributes["IsHide"].Value, out temp);
                        item.IsHide = temp;
                    }
                }
            }
        }

        /// <summary>
        /// 从文件里面加载项目表格控件数据
        /// </summary>
        public static void GetProjectTableList(String xmlPath, ThreadSafeObservableCollection<ProjectTable> projectTabList)
        {
            if (projectTabList == null || projectTabList.Count == 0) return;
            // Tables are read from the root's TableList/Table children. Tables without an ID, or
            // with an empty ID, are excluded before matching.
            var xmlTables = XElement.Load(xmlPath).Elements("TableList").Elements("Table").Where(t => t.Attribute("ID") != null && !string.IsNullOrEmpty(t.Attribute("ID").Value));
            if (xmlTables.Count() > 0)
            {
                foreach (var xmlTable in xmlTables)
                {
                    if (xmlTable.Attribute("ID") == null) continue;
                    // A table is updated only when an entry with the same ID and the same Name
                    // attribute is already in projectTabList. XML tables with no such entry are
                    // ignored.
                    var projectTabInfo = projectTabList.FirstOrDefault(a => a.Id == xmlTable.Attribute("ID").Value && a.Name == Common.XmlHelper.GetXmlAttributeValue(xmlTable, "Name"));
                    if (projectTabInfo != null)
                    {
                        if (xmlTable.Attribute("IsEnabled") != null)
                        {
                            projectTabInfo.IsEnabled = xmlTable.Attribute("IsEnabled").Value;
                        }
                        if (projectTabInfo.TabColumns == null)
                        {
                            projectTabInfo.TabColumns = new List<ProjectSpecializedInfo>();
                        }
                        if (projectTabInfo.TabRows == null) 
                        {
                            projectTabInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        }
                        // Rows are cleared first, so after loading the table holds exactly the XML
                        // rows that contain at least one TableTd.
                        projectTabInfo.TabRows.Clear();
                        var xmlRows = xmlTable.Elements("TableRow");
                        // rowIndex counts every TableRow, including rows without cells. For
                        // example, rows [cells, empty, cells] give indexes 0 and 2, and two rows
                        // end up in TabRows.
                        int rowIndex = 0;
                        if (xmlRows.Count() > 0)
                        {
                            foreach (var xmlRow in xmlRows)
                            {
                                var xmlTds = xmlRow.Elements("TableTd");
                                if (xmlTds.Count() > 0)
                                {
                                    ProjectSpecializedRowInfo rowInfo = null;
                                    if (projectTabInfo.TabRows.Count - 1 >= rowIndex)
                                    {
                                        rowInfo = projectTabInfo.TabRows[rowIndex];
                                    }
                                    else
                                    {
                                        // A newly created row gets a fresh Guid RowId, so row ids
                                        // are not stable across loads.
                                        rowInfo = new ProjectSpecializedRowInfo { RowId = Guid.NewGuid().ToString() };
                                    }
                                    if (xmlRow.Attribute("IsHideInEditView") != null) // 行是否可以隐藏，从行中获取
                                    {
                                        bool isHide = false;
                                        bool.TryParse(xmlRow.Attribute("IsHideInEditView").Value, out isHide);
                                        // A row flag that does not parse as a boolean becomes
                                        // false. The flag is left unchanged when the attribute is
                                        // absent.
                                        rowInfo.IsHideInEditView = isHide;
                                    }
                                    if (xmlRow.Attribute("IsDisabledDeleted") != null) // 行是否禁止删除，从行中获取
                                    {
                                        bool isDeleted = false;
                                        bool.TryParse(xmlRow.Attribute("IsDisabledDeleted").Value, out isDeleted);
                                        rowInfo.IsDiabledDeleted = isDeleted;
                                    }
                                    if (rowInfo.TabRows == null) rowInfo.TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                                    // Cells are sorted by the position of their ID in TabColumns.
                                    // IDs not configured there get index -1 and come first;
                                    // OrderBy is stable, so those keep their XML order.
                                    foreach (var xmlTd in xmlTds.OrderBy(x => projectTabInfo.TabColumns.FindIndex(y => y.Id == x.Attribute("ID").Value)))
                                    {
                                        ProjectSpecializedInfo column = null;
                                        if (rowInfo.TabRows.ContainsKey(xmlTd.Attribute("ID").Value))
                                        {
                                            column = rowInfo.TabRows[xmlTd.Attribute("ID").Value];
                                        }
                                        else
                                        {
                                            column = new ProjectSpecializedInfo();
                                        }
                                        if (xmlTd.Attribute("ID") != null)
                                        {
                                            column.Id = xmlTd.Attribute("ID").Value;
                                        }
                                        if (xmlTd.Attribute("Type") != null)
                                        {
                                            column.Type = xmlTd.Attribute("Type").Value;
                                        }
                                        else
                                        {
                                            // Without a Type attribute on the cell, the type of
                                            // the configured column with the same Id is used, or
                                            // null if there is none.
                                            column.Type = projectTabInfo.TabColumns.Where(x => x.Id == column.Id).Select(x => x.Type).FirstOrDefault();
                                        }
                                        // When the table defines this column, its Name,
                                        // WordShowIdx and IsDefaultDataDisabled override the
                                        // cell's attributes. Otherwise the cell's own attributes
                                        // are used.
                                        if (projectTabInfo.TabColumns.Any(x => x.Id == column.Id))// 列信息从表格信息中获取的配置文件的
                                        {
                                            column.Name = projectTabInfo.TabColumns.First(x => x.Id == column.Id).Name;
                                            column.WordShowIdx = projectTabInfo.TabColumns.First(x => x.Id == column.Id).WordShowIdx;
                                            column.IsDefaultDataDisabled = projectTabInfo.TabColumns.First(x => x.Id == column.Id).IsDefaultDataDisabled;
                                        }
                                        else
                                        {
                                            if (xmlTd.Attribute("Name") != null)
                                            {
                                                column.Name = xmlTd.Attribute("Name").Value;
                                            }
                                            if (xmlTd.Attribute("WordShowIdx") != null)
                                            {
                                                column.WordShowIdx = Helper.ToInt(xmlTd.Attribute("WordShowIdx").Value);
                                            }
                                            if (xmlTd.Attribute("IsDefaultDataDisabled") != null)
                                            {
                                                column.IsDefaultDataDisabled = Helper.ToBool(XmlHelper.GetXmlAttributeValue(xmlTd, "IsDefaultDataDisabled"));
                                            }
                                        }
                                        if (xmlTd.Attribute("Value") != null)
                                        {
                                            column.Value = xmlTd.Attribute("Value").Value;
                                        }
                                        if (xmlTd.Attribute("Type") != null)
                                        {
                                            column.Type = xmlTd.Attribute("Type").Value;
                                        }
                                        if (xmlTd.Attribute("IsUpdateLinkBookMarkContent") != null)
                                        {
                                            // These flags go through Convert.ToBoolean, which
                                            // accepts only "True" or "False" in any letter case
                                            // and throws on any other text, unlike the TryParse
                                            // used for the row flags.
                                            column.IsUpdateLinkBookMarkContent = Convert.ToBoolean(xmlTd.Attribute("IsUpdateLinkBookMarkContent").Value);
                                        }
                                        if (xmlTd.Attribute("LinkBookMarkName") != null)
                                        {
                                            column.LinkBookMarkName = xmlTd.Attribute("LinkBookMarkName").Value;
                                        }
                                        if (xmlTd.Attribute("IsColumnNameNumberIncrement") != null)
                                        {
                                            column.IsColumnNameNumberIncrement = Convert.ToBoolean(xmlTd.Attribute("IsColumnNameNumberIncrement").Value);
                                        }
                                        if (xmlTd.Attribute("IsSummaryColumn") != null)
                                        {
                                            column.IsSummaryColumn = Convert.ToBoolean(xmlTd.Attribute("IsSummaryColumn").Value);
                                        }
                                        // The cell is stored under its Id only once. Within a row,
                                        // a later TableTd with the same ID updates the same
                                        // object.
                                        if (!rowInfo.TabRows.ContainsKey(xmlTd.Attribute("ID").Value))
                                        {
                                            rowInfo.TabRows.Add(column.Id, column);
                                        }
                                    }
                                    if (projectTabInfo.TabRows.Count - 1 < rowIndex)
                                    {
                                        projectTabInfo.TabRows.Add(rowInfo);
                                    }
                                }
                                rowIndex++;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 招标文件信息
        /// <summary>
        /// 加载项目编号数据，加载完成后需要刷新
        /// </summary>
        public static void LoadProjectNumberData(BidderFileInfo prjFileInfo)
        {
            // The read service is resolved from DataServiceIoc on every call, and the loading
            // itself is left to that service. The summary notes the view must be refreshed
            // afterwards.
            var baseDataReadService = DataServiceIoc.GetDataService<IBaseDataReadService>();
            baseDataReadService.LoadProjectNumberValueFormDataXml(prjFileInfo);
        }

        /// <summary>
        /// 对于招标信息特殊化的处理
        /// </summary>
        public static List<ProjectNumberInfo> GetProjectInfos(XElement xElement, out List<ValidateInfo> validateInfos)
        {
            // Delegates to the same read service, which returns the field list and passes out the
            // matching validation rules.
            var baseDataReadService = DataServiceIoc.GetDataService<IBaseDataReadService>();
            return baseDataReadService.GetProjectInfos(xElement, out validateInfos);
        }

        /// <summary>
        /// 加载投标文件项目编号或者数据，加载完成后需要刷新
        /// </summary>
        public static void LoadProjectNumberData(BidderFileInfo prjFileInfo, List<ProjectNumberInfo> prjInfos)
        {
            var baseDataReadService = DataServiceIoc.GetDataService<IBaseDataReadService>();
            baseDataReadService.LoadProjectNumberValueFormDataXml(prjFileInfo, prjInfos);
        }

        /// <summary>
        /// 设置招标人名称和地址信息，由于旧版工作台的相关数据保存到数据表中，为了移动方便，这个地方强制存储一份到配置文件中，当招标人名称和地址修改的时候更新招标人名称和地址的配置文件信息
        /// </summary>
        public static void SaveZbrAndZbdlInfo(BidderFileInfo prjFileInfo)
        {
            // The config path is the application base directory joined with
            // ViewConstants.CONFIG_DATA_XML_PATHS by plain string concatenation.
            string fileName = AppDomain.CurrentDomain.BaseDirectory + ViewConstants.CONFIG_DATA_XML_PATHS;
            XElement xele;
            IEnumerable<XElement> xElements;
            // Returns the root element that gets saved. Through the out parameters it gives the
            // container element xele, where new entries are added, and the existing entries
            // xElements.
            XElement xEleRootNodeName = ConfigInfoManager.GetBaseInfoConfigData(fileName, prjFileInfo.TemplateTypeStr, BaseConstants.SECTION_NODE, out xele, out xElements);
            // Each value comes from the first field whose ZbrAttributeType matches, or is null if
            // no field has that type.
            var zbrName = prjFileInfo.ProjectInfoList.Where(x => x.ZbrAttributeType == Constants.PROJECT_ATTRIBUTE_NAME).Select(x => x.Value).FirstOrDefault();
            var zbrCode = prjFileInfo.ProjectInfoList.Where(x => x.ZbrAttributeType == Constants.PROJECT_ATTRIBUTE_CODE).Select(x => x.Value).FirstOrDefault();
            var zbrAddress = prjFileInfo.ProjectInfoList.Where(x => x.ZbrAttributeType == Constants.PROJECT_ATTRIBUTE_ADD).Select(x => x.Value).FirstOrDefault();
            // A new Section is appended only when no existing entry has the same Name, Code and
            // Address, so saving unchanged details again adds nothing.
            if (xElements == null || xElements.Count() == 0 || !xElements.Any(x => XmlHelper.GetXmlAttributeValue(x, "Name") == zbrName && XmlHelper.GetXmlAttributeValue(x, Constants.XML_CODE) == zbrCode && XmlHelper.GetXmlAttributeValue(x, Constants.XML_ADD) == zbrAddress))
            {
                // SecurityElement.Escape escapes XML special characters so the values can sit
                // inside the attribute text. Each entry gets a new Guid as its ID.
                string sectionFragment = string.Format("<Section ID=\"{0}\" Name=\"{1}\" Code=\"{2}\" Address=\"{3}\"/>", Guid.NewGuid().ToString(), System.Security.SecurityElement.Escape(zbrName), System.Security.SecurityElement.Escape(zbrCode), System.Security.SecurityElement.Escape(zbrAddress));
                xele.Add(XElement.Parse(sectionFragment));
                // The file is saved right after each append, so the tenderer part is written even
                // if the agency step below fails.
                xEleRootNodeName.Save(fileName);
            }
            xEleRootNodeName = ConfigInfoManager.GetBaseInfoConfigData(fileName, prjFileInfo.TemplateTypeStr, BaseConstants.BX_NODE, out xele, out xElements);
            var zbdlName = prjFileInfo.ProjectInfoList.Where(x => x.ZbdlAttributeType == Constants.PROJECT_ATTRIBUTE_NAME).Select(x => x.Value).FirstOrDefault();
            var zbdlCode = prjFileInfo.ProjectInfoList.Where(x => x.ZbdlAttributeType == Constants.PROJECT_ATTRIBUTE_CODE).Select(x => x.Value).FirstOrDefault();
            // The agency entry is compared on Name and Code only; no address is stored for it.
            if (xElements == null || xElements.Count() == 0 || !xElements.Any(x => XmlHelper.GetXmlAttributeValue(x, "Name") == zbdlName && XmlHelper.GetXmlAttributeValue(x, Constants.XML_CODE) == zbdlCode))
            {
                // Here the Guid goes into a lowercase name attribute, next to IShow="1" and the
                // capitalised Name and Code.
                string sectionFragment = string.Format("<BXDLName name=\"{0}\" IShow=\"1\" Name=\"{1}\" Code=\"{2}\"/>", Guid.NewGuid().ToString(), System.Security.SecurityElement.Escape(zbdlName), System.Security.SecurityElement.Escape(zbdlCode));
                xele.Add(XElement.Parse(sectionFragment));
                xEleRootNodeName.Save(fileName);
            }
        }

        /// <summary>
        /// 获取招标文件大标段项目编号
        /// </summary>
        public static List<ProjectNumberInfo> GetTenderFileInfo(XmlDocument tenderXml, ThreadSafeObservableCollection<ValidateInfo> validInfoList)
        {
            List<ProjectNumberInfo> prjList = new List<ProjectNumberInfo>();
            // A null tender document gives an empty list rather than null.
            if (tenderXml == null) return prjList;
            List<ValidateInfo> validInfos = validInfoList.Where(v => !string.IsNullOrEmpty(v.TenderXmlNodePath)).ToList();
            if (validInfos != null && validInfos.Count > 0)
            {
                foreach (var valid in validInfos)
                {

                    ProjectNumberInfo projectNumber = new ProjectNumberInfo();

                    // The primary node path is tried first, and TenderDyXmlNodePath is used only
                    // when that finds nothing. Rules whose paths both miss add no entry.
                    var node = tenderXml.SelectSingleNode(valid.TenderXmlNodePath);
                    if (node == null && !string.IsNullOrEmpty(valid.TenderDyXmlNodePath))
                    {
                        node = tenderXml.SelectSingleNode(valid.TenderDyXmlNodePath);
                    }
                    if (node != null)
                    {
                        projectNumber.Id = valid.Id;
                        projectNumber.Name = valid.Name;
                        // The CheckedText attribute is used only when the node's inner text is
                        // empty and the attribute is non-empty.
                        if (string.IsNullOrEmpty(node.InnerText) && node.Attributes != null && node.Attributes["CheckedText"] != null && !string.IsNullOrEmpty(node.Attributes["CheckedText"].Value))
                        {
                            projectNumber.Value = node.Attributes["CheckedText"].Value;
                        }
                        else
                        {
                            projectNumber.Value = node.InnerText;
                        }

                        prjList.Add(projectNumber);
                        // A rule that links to another rule also produces an entry for the linked
                        // rule, carrying the linked rule's Id and Name.
                        if (!string.IsNullOrEmpty(valid.LinkID))
                        {
                            var validateLink = validInfoList.FirstOrDefault(t => t.Id == valid.LinkID);
                            if (validateLink != null)
                            {
                                ProjectNumberInfo prjNumbBn = new ProjectNumberInfo();
                                prjNumbBn.Id = validateLink.Id;
                                prjNumbBn.Name = validateLink.Name;
                                if (valid.OutUnit != null)
                                {
                                    decimal temp = 0;
                                    // The value is parsed as a decimal, with 0 if parsing fails,
                                    // then multiplied by OutUnit before MoneyToChinese converts
                                    // it. For example, 12.5 with an OutUnit of 10000 passes the
                                    // product 125000.
                                    decimal.TryParse(projectNumber.Value, out temp);
                                    prjNumbBn.Value = Helper.MoneyToChinese(Convert.ToString(temp * valid.OutUnit));
                                }
                                else
                                {
                                    // Without OutUnit, the linked entry copies the raw value
                                    // unchanged.
                                    prjNumbBn.Value = projectNumber.Value;
                                }
                                prjList.Add(prjNumbBn);
                            }
                        }
                    }
                }
            }
            return prjList;
        }
        #endregion

        #region 投标文件字段赋值
        /// <summary>
        /// 根据格式化配置设置表格单元格的值
        /// </summary>
        public static void SetTableFormatValue(ProjectTable table, IList<ProjectNumberInfo> prjInfos, IList<ValidateInfo> validates)
        {
            if (table != null && table.TabRows != null)
            {
                foreach (var tableRow in table.TabRows)
                {
                    foreach (var rowValue in tableRow.TabRows)
                    {
                        // Each cell's key is a field Id, and it is matched to the validation rule
                        // with the same Id.
                        var validInfoValue = validates.FirstOrDefault(x => x.Id == rowValue.Key);
                        var formatValue = "";
                        var formatCodes = "";
                        var isUpdate = validInfoValue != null && !string.IsNullOrEmpty(validInfoValue.FormatValue) && !string.IsNullOrEmpty(validInfoValue.FormatCodes);
                        // A rule that has both FormatValue and FormatCodes takes precedence.
                        // Otherwise the cell's own format pair is used, provided both parts are
                        // non-empty.
                        if (isUpdate)  // 要格式化的时候，先全部都去获取格式
                        {
                            formatValue = validInfoValue.FormatValue;
                            formatCodes = validInfoValue.FormatCodes;
                        }
                        else
                        {
                            isUpdate = !string.IsNullOrEmpty(rowValue.Value.FormatValue) && !string.IsNullOrEmpty(rowValue.Value.FormatCodes);
                            formatValue = rowValue.Value.FormatValue;
                            formatCodes = rowValue.Value.FormatCodes;
                        }
                        // Formatting runs only when a rule exists for the cell, a format pair was
                        // found, and the cell has not been edited away from its default.
                        if (validInfoValue != null && !rowValue.Value.IsEditWithDefault && isUpdate) // 对于修改过的就没有必要进行格式化修改了
                        {
                            List<string> lists = new List<string>();
                            // Each comma-separated code supplies one argument in order.
                            // FormatHelper.GetSourceFieldCode maps the code to a WordFieldName,
                            // whose field value fills that placeholder position.
                            foreach (var formatCode in formatCodes.Split(','))
                            {
                                var sourceCode = FormatHelper.GetSourceFieldCode(formatCode);
                                var prjInfo = prjInfos.FirstOrDefault(x => x.WordFieldName == sourceCode);
                                if (prjInfo == null || string.IsNullOrEmpty(prjInfo.Value))
                                {
                                    // A missing field or empty value still adds
                                    // Constants.SPACE_CHAR, so later arguments stay aligned with
                                    // their {n} placeholders.
                                    lists.Add(Constants.SPACE_CHAR);
                                }
                                else
                                {
                                    var validInfo = validates.FirstOrDefault(v => v.Id == prjInfo.Id);
                                    if (validInfo == null)
                                    {
                                        lists.Add(Constants.SPACE_CHAR);
                                    }
                                    else if (validInfo.Type.Contains(Constants.DateType))
                                    {
                                        // Any Type containing Constants.DateType is formatted as a
                                        // date. An exact match uses DateFormatType and other
                                        // variants use Date2FormatType. Convert.ToDateTime throws
                                        // on text that is not a date.
                                        if (validInfo.Type == Constants.DateType)
                                        {
                                            lists.Add(Convert.ToDateTime(prjInfo.Value).ToString(Constants.DateFormatType));
                                        }
                                        else
                                        {
                                            lists.Add(Convert.ToDateTime(prjInfo.Value).ToString(Constants.Date2FormatType));
                                        }
                                    }
                                    else if (validInfo.IsCheckBox == BaseConstants.TRUE)// 勾选框的处理
                                    {
                                        if (formatCode.Contains(FileVerification.Common.Entities.Constants.TEXT_BOX_FORMAT_CODES))
                                        {
                                            // The code's second '-' piece is the value that ticks
                                            // the box. For example, "a-b-c" compares the field
                                            // value with "b".
                                            lists.Add(prjInfo.Value == formatCode.Split(new char[] { '-' })[1] ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        }
                                        else
                                        {
                                            // Other checkbox codes are ticked only when the value
                                            // equals BaseConstants.TRUE.
                                            lists.Add(prjInfo.Value == BaseConstants.TRUE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK); // 处理勾选框的逻辑
                                        }
                                    }
                                    else if (formatCode.Contains(FileVerification.Common.Entities.Constants.TEXT_BOX_FORMAT_CODES))
                                    {
                                        lists.Add(prjInfo.Value == formatCode.Split(new char[] { '-' })[1] ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    }
                                    else
                                    {
                                        // Plain text swaps the mark characters defined in
                                        // FileVerification.Common.Entities.Constants for those of
                                        // the unqualified Constants.
                                        lists.Add(prjInfo.Value.Replace(FileVerification.Common.Entities.Constants.WORD_UNCHECK, Constants.WORD_UNCHECK).Replace(FileVerification.Common.Entities.Constants.WORD_CHECK, Constants.WORD_CHECK));
                                    }
                                }
                            }
                            // Arguments fill the placeholders by position. A placeholder index at
                            // or beyond the number of codes makes string.Format throw a
                            // FormatException.
                            rowValue.Value.Value = string.Format(formatValue, lists.ToArray());
                        }
                    }
                }
            }
        }
        #endregion
    }

}
