/*
 * Reads a project's XML configuration and its saved FileInfo.xml into model objects: project
 * fields with their validation entries, special tables with default and saved rows, dropdown
 * lists, Word template configs and project-info tab settings. The config readers build new lists
 * from an XElement. The Load…FormDataXml methods instead overwrite values on objects a
 * BidderFileInfo already holds, so the config must be read first and the saved data laid on top.
 * Table rows, tabs and templates are kept only when a linked project field's Value matches a
 * configured link value, so field values should be in place before these are filtered. A missing
 * section or a missing FileInfo.xml makes a method return early with an empty result or no change.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.DataService
{
    /// <summary>
    /// Has no state of its own; each method reads its arguments and writes results to return
    /// values, out parameters or the objects passed in.
    /// </summary>
    public class BaseDataReadService : IBaseDataReadService
    {
        /// <summary>
        /// 获取所有的项目基本信息。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ProjectBaseInfo> GetProjectBaseInfos(XElement configEle)
        {
            // Returns one ProjectBaseInfo per ProjectInfo child of ProjBaseInfos, in document
            // order, without removing duplicate ids; an absent ProjBaseInfos section yields an
            // empty list, not null.
            List<ProjectBaseInfo> prjInfoLst = new List<ProjectBaseInfo>();
            XElement xeleProjBaseInfos = configEle.Element("ProjBaseInfos");
            if (xeleProjBaseInfos == null)
            {
                return prjInfoLst;
            }
            List<XElement> itemNodes = xeleProjBaseInfos.Elements("ProjectInfo").ToList();
            if (itemNodes != null && itemNodes.Count > 0)
            {
                foreach (XElement itemChinNode in itemNodes)
                {
                    prjInfoLst.Add(ProjectBaseInfo.FormXElment(itemChinNode));
                }
            }
            return prjInfoLst;
        }

        /// <summary>
        /// 获取所有的项目属性值信息。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ProjectNumberInfo> GetProjectInfos(XElement configEle, out List<ValidateInfo> validInfos)
        {
            // Collects the ProjectInfo entries from every Project/ProjectInfos/Group under the
            // config root in document order, and fills a parallel list of ValidateInfo read from
            // the same elements.
            List<ProjectNumberInfo> prjInfoLst = new List<ProjectNumberInfo>();
            validInfos = new List<ValidateInfo>();
            IEnumerable<XElement> nodeLst = configEle.XPathSelectElements("Project/ProjectInfos");
            foreach (var chinNode in nodeLst)
            {
                // The XPath path makes each match a child of a Project element, whose id attribute
                // becomes the ParentId (page id) of every field in this group.
                string pageId = XmlHelper.GetXmlAttributeValue(chinNode.Parent, "id");

                List<XElement> itemNodes = chinNode.Element("Group").Elements("ProjectInfo").ToList();

                if (itemNodes != null && itemNodes.Count > 0)
                {
                    foreach (XElement itemChinNode in itemNodes)
                    {
                        // An id already taken by an earlier page is skipped, so the first
                        // occurrence wins and keeps that page's ParentId. Skipping also leaves out
                        // its ValidateInfo, which keeps validInfos one-to-one with the returned
                        // fields. Example: fields a,b on page P1 and b,c on page P2 give a and b
                        // under P1 and c under P2.
                        if(prjInfoLst.Any(p=>p.Id == XmlHelper.GetXmlAttributeValue(itemChinNode, "id")))
                        {
                            continue;
                        }
                        ProjectNumberInfo prjInfo = ProjectNumberInfo.FormXElment(itemChinNode);
                        prjInfo.ParentId = pageId;
                        prjInfoLst.Add(prjInfo);

                        ValidateInfo validateInfo = new ValidateInfo();
                        // The validation entry is filled from the attributes of the same
                        // ProjectInfo element; LoadProjectNumberValueFormDataXml later pairs
                        // fields with validation entries by Id.
                        validateInfo = XmlHelper.XElementConvert<ValidateInfo>(validateInfo, itemChinNode);
                        validInfos.Add(validateInfo);
                    }
                }
            }
            return prjInfoLst;
        }

        /// <summary>
        /// 获取当前
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ProjectNumberInfo> GetProjectInfos(BidderFileInfo prjFileInfo, out List<ValidateInfo> validInfos)
        {
            // Same walk as the XElement overload, run on prjFileInfo.XElementConfig; keep the two
            // in step when the page or duplicate rules change.
            List<ProjectNumberInfo> prjInfoLst = new List<ProjectNumberInfo>();
            validInfos = new List<ValidateInfo>();
            IEnumerable<XElement> nodeLst = prjFileInfo.XElementConfig.XPathSelectElements("Project/ProjectInfos");

            foreach (var chinNode in nodeLst)
            {
                string pageId = XmlHelper.GetXmlAttributeValue(chinNode.Parent, "id");

                List<XElement> itemNodes = chinNode.Element("Group").Elements("ProjectInfo").ToList();

                if (itemNodes != null && itemNodes.Count > 0)
                {
                    foreach (XElement itemChinNode in itemNodes)
                    {
                        if (prjInfoLst.Any(p => p.Id == XmlHelper.GetXmlAttributeValue(itemChinNode, "id")))
                        {
                            continue;
                        }
                        ProjectNumberInfo prjInfo = ProjectNumberInfo.FormXElment(itemChinNode);
                        prjInfo.ParentId = pageId;
                        prjInfoLst.Add(prjInfo);

                        ValidateInfo validateInfo = new ValidateInfo();
                        validateInfo = XmlHelper.XElementConvert<ValidateInfo>(validateInfo, itemChinNode);
                        validInfos.Add(validateInfo);
                    }
                }
            }

            return prjInfoLst;
        }

        /// <summary>
        /// 重新加载项目属性值统一XML数据。
        /// </summary>
        /// <param name="prjInfos"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReLoadProjectInfoFromXmlData(string filepath, List<ProjectNumberInfo> prjInfos, IList<ValidateInfo> validInfoLst)
        {
            XmlDocument xDoc = new XmlDocument();
            // When the file does not exist the method returns without touching any item or
            // validation entry.
            if (System.IO.File.Exists(filepath))
            {
                using (XmlReader xmlReader = XmlReader.Create(filepath))
                {
                    xDoc.Load(xmlReader);
                }
            }
            else
            {
                return;
            }
            foreach (Model.ProjectNumberInfo item in prjInfos)
            {
                // The matching validation entry is fetched first because a saved type is accepted
                // only for fields whose ValidateInfo has IsDynamicType set.
                ValidateInfo validItem = validInfoLst.FirstOrDefault(o => o.Id == item.Id);
                XmlNode xNode = xDoc.SelectSingleNode(string.Format("/FileVerificationConfig/Xml/BidderInfo/Item[@id='{0}' and string-length(@value)>0][year]/@value", item.Id));
                if (xNode != null)
                {
                    if (xNode.Attributes["value"] != null)
                    {
                        item.Value = xNode.Attributes["value"].Value;
                    }
                    if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(xNode, "defaultValue")))
                    {
                        item.DefaultValue = XmlHelper.GetXmlAttributeValue(xNode, "defaultValue");
                    }
                    string type = XmlHelper.GetXmlAttributeValue(xNode, "type");
                    if (!string.IsNullOrEmpty(type) && validItem != null && validItem.IsDynamicType == true)
                    {
                        validItem.Type = type;
                        item.Type = type;
                    }

                    string isSync = XmlHelper.GetXmlAttributeValue(xNode, "isSync");
                    if (!string.IsNullOrEmpty(isSync))
                    {
                        item.IsSync = Helper.ToBool(isSync);
                    }

                    string isHide = XmlHelper.GetXmlAttributeValue(xNode, "isHide");
                    if (!string.IsNullOrEmpty(isHide))
                    {
                        item.IsHide = Helper.ToBool(isHide);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// 获取专项表格。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ProjectTable> GetProjectTables(XElement configEle, IList<ProjectNumberInfo> prjInfos, out List<TableValidate> tableValidates, out List<ValidateInfo> validInfos)
        {
            // Builds one ProjectTable per distinct Table id under ProjectTables, with its columns,
            // default rows and a TableValidate. It also adds a ValidateInfo for every column of
            // every kept table.
            List<ProjectTable> prjTabInfoLst = new List<ProjectTable>();
            tableValidates = new List<TableValidate>();

            validInfos = new List<ValidateInfo>();

            // The tables and their defaults are children of configEle (the config root), where
            // ReloadTableDefaultData also looks for the defaults.
            XElement nodeSpaTables = configEle.Element("ProjectTables");//专项表格
            XElement nodeTablesDefauktVal = configEle.Element("ProjectTablesDefaultValue");//专项表格的默认数据
            // With no ProjectTables section the method returns an empty list and leaves
            // tableValidates and validInfos empty.
            if (nodeSpaTables == null)
            {
                return prjTabInfoLst;
            }
            foreach (var item in nodeSpaTables.Elements("Table"))
            {
                // A later Table whose id was already seen is skipped whole, including the
                // ValidateInfo entries of its columns.
                if (prjTabInfoLst.Any(p => p.Id == XmlHelper.GetXmlAttributeValue(item, "id")) == false)
                {
                    ProjectTable projectTabInfo = new ProjectTable();
                    TableValidate tableValidate = new TableValidate();
                    // Table attributes such as Id are copied onto the model first, because the
                    // default-data lookup below matches on projectTabInfo.Id.
                    XmlHelper.XElementConvert<ProjectTable>(projectTabInfo, item);

                    var itemChilds = item.Elements("ProjectInfo");
                    // Elements returns an empty sequence rather than null, so a Table with no
                    // ProjectInfo children still gets an empty TabColumns list.
                    if (itemChilds != null)
                    {
                        List<ProjectSpecializedInfo> prjSpecInfoLst = new List<ProjectSpecializedInfo>();

                        foreach (var itemChild in itemChilds)
                        {
                            // Each ProjectInfo child is converted twice from the same element:
                            // once as a column definition and once as its validation entry.
                            ProjectSpecializedInfo prjSpecInfo = new ProjectSpecializedInfo();
                            XmlHelper.XElementConvert<ProjectSpecializedInfo>(prjSpecInfo, itemChild);
                            prjSpecInfoLst.Add(prjSpecInfo);

                            ValidateInfo validateInfo = new ValidateInfo();
                            XmlHelper.XElementConvert<ValidateInfo>(validateInfo, itemChild);
                            validInfos.Add(validateInfo);
                        }
                        //专项表的列
                        projectTabInfo.TabColumns = prjSpecInfoLst;
                    }
                    // Default rows come from the first ProjectTablesDefaultValue/Table whose
                    // tableId equals this table's id. Without such a block the table keeps an
                    // empty TabRows and IsDefaultData is not set here.
                    if (nodeTablesDefauktVal != null)
                    {
                        XElement tableData = nodeTablesDefauktVal.Elements("Table")
                            .Where(o => XmlHelper.GetXmlAttributeValue(o, "tableId") == projectTabInfo.Id).FirstOrDefault();
                        if (tableData != null)
                        {
                            // Each Group in the defaults block is one candidate row. It is kept
                            // unless one of its two optional link conditions rejects it.
                            foreach (var item1 in tableData.Elements("Group").ToList())
                            {
                                // A link condition needs both linkId and linkValue. The group is
                                // dropped only when the field named by linkId exists, its Value
                                // differs from linkValue, and either the field is empty or
                                // linkValue is non-empty and neither side, split on ',' or '|',
                                // contains the other. Examples: field 'A,B' with linkValue 'B'
                                // keeps the row; field 'C' with 'A|C' keeps it; an empty field
                                // with 'X' drops it; an empty linkValue keeps it for any non-empty
                                // field; an unknown linkId keeps it.
                                if (item1.Attribute("linkId") != null && item1.Attribute("linkValue") != null)
                                {
                                    string linkId = XmlHelper.GetXmlAttributeValue(item1, "linkId");
                                    string linkValue = XmlHelper.GetXmlAttributeValue(item1, "linkValue");
                                    ProjectNumberInfo linkProjectInfoItem = prjInfos.FirstOrDefault(x => x.Id == linkId);
                                    if (linkProjectInfoItem != null && (linkValue != linkProjectInfoItem.Value
                                        && (string.IsNullOrEmpty(linkProjectInfoItem.Value) ||
                                        (!string.IsNullOrEmpty(linkValue) && !linkProjectInfoItem.Value.Split(new char[] { ',', '|' }).Contains(linkValue)
                                            && !linkValue.Split(new char[] { ',', '|' }).Contains(linkProjectInfoItem.Value))
                                        )))
                                    {
                                        continue;
                                    }
                                }
                                // The second pair, linkId1 and linkValue1, is tested with the same
                                // rule, so a row survives only if every condition present passes.
                                if (item1.Attribute("linkId1") != null && item1.Attribute("linkValue1") != null)
                                {
                                    string linkId1 = XmlHelper.GetXmlAttributeValue(item1, "linkId1");
                                    string linkValue1 = XmlHelper.GetXmlAttributeValue(item1, "linkValue1");
                                    ProjectNumberInfo linkProjectInfoItem1 = prjInfos.FirstOrDefault(x => x.Id == linkId1);
                                    if (linkProjectInfoItem1 != null && (linkValue1 != linkProjectInfoItem1.Value
                                        && (string.IsNullOrEmpty(linkProjectInfoItem1.Value) ||
                                        (!string.IsNullOrEmpty(linkValue1) && !linkProjectInfoItem1.Value.Split(new char[] { ',', '|' }).Contains(linkValue1)
                                            && !linkValue1.Split(new char[] { ',', '|' }).Contains(linkProjectInfoItem1.Value))
                                        )))
                                    {
                                        continue;
                                    }
                                }
                                ProjectSpecializedRowInfo prjTableRowValue = new ProjectSpecializedRowInfo();

                                // Each default row gets a fresh GUID as RowId, so reading the same
                                // config twice yields different row ids.
                                prjTableRowValue.RowId = Guid.NewGuid().ToString();
                                prjTableRowValue.IsDiabledDeleted = Helper.ToBool(XmlHelper.GetXmlAttributeValue(item1, "disabledDeleted"));
                                ObservableDictionary<string, ProjectSpecializedInfo> rowTableSpecInfoList = new ObservableDictionary<string, ProjectSpecializedInfo>();

                                // The row dictionary gets one entry per column, keyed by column Id
                                // and added in column order, even when the Group has no cell for
                                // that column. Such an entry stays a blank ProjectSpecializedInfo
                                // with no Id or Name set.
                                foreach (var itemColumn in projectTabInfo.TabColumns)
                                {
                                    ProjectSpecializedInfo dicItem = new ProjectSpecializedInfo();
                                    rowTableSpecInfoList.Add(itemColumn.Id, dicItem);

                                    // A default cell matches a column either by its ProjectInfoId
                                    // attribute or by its name, and only the first matching cell
                                    // is used.
                                    XElement column = item1.Elements("ProjectInfo").FirstOrDefault(a => XmlHelper.GetXmlAttributeValue(a, "ProjectInfoId") == itemColumn.Id || XmlHelper.GetXmlAttributeValue(a, "name") == itemColumn.Name);

                                    if (column != null)
                                    {
                                        // Id, word index and the default-disabled flag come from
                                        // the column definition, while name and values come from
                                        // the default cell.
                                        dicItem.Id = itemColumn.Id;
                                        dicItem.WordShowIdx = itemColumn.WordShowIdx;
                                        dicItem.IsDefaultDataDisabled = itemColumn.IsDefaultDataDisabled;
                                        if (column.Attribute("name") != null)
                                        {
                                            dicItem.Name = column.Attribute("name").Value;
                                        }
                                        if (column.Attribute("value") != null)
                                        {
                                            dicItem.Value = column.Attribute("value").Value;
                                        }
                                        if (column.Attribute("formatValue") != null)
                                        {
                                            dicItem.FormatValue = column.Attribute("formatValue").Value;
                                        }

                                        // These attributes form an else-if chain, so only the
                                        // first one present among formatCodes, generateIdx,
                                        // isEditWithDefault, linkHeaderId and comboxCanEditable is
                                        // applied. Example: a cell carrying both formatCodes and
                                        // generateIdx sets FormatCodes only.
                                        if (column.Attribute("formatCodes") != null)
                                        {
                                            dicItem.FormatCodes = column.Attribute("formatCodes").Value;
                                        }
                                        else if (column.Attribute("generateIdx") != null)
                                        {
                                            dicItem.GenerateIdx = column.Attribute("generateIdx").Value;
                                        }
                                        else if (column.Attribute("isEditWithDefault") != null)
                                        {
                                            dicItem.IsEditWithDefault = Helper.ToBool(column.Attribute("isEditWithDefault").Value);
                                        }
                                        else if (column.Attribute("linkHeaderId") != null)
                                        {
                                            dicItem.LinkHeaderId = column.Attribute("linkHeaderId").Value;
                                        }
                                        else if (column.Attribute("comboxCanEditable") != null)
                                        {
                                            dicItem.ComboxCanEditable = Helper.ToBool(column.Attribute("comboxCanEditable").Value);
                                        }
                                    }
                                }
                                prjTableRowValue.TabRows = rowTableSpecInfoList;
                                // TabRows is created lazily on the first surviving default row.
                                if (projectTabInfo.TabRows == null)
                                {
                                    projectTabInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                }
                                projectTabInfo.TabRows.Add(prjTableRowValue);
                                // IsDefaultData marks that at least one row of this table came
                                // from the config defaults.
                                projectTabInfo.IsDefaultData = true;
                            }
                        }
                    }

                    // Every returned table gets a non-null TabRows, including tables without
                    // defaults, so callers and LoadProjectTableValueFormDataXml can add rows
                    // directly.
                    if (projectTabInfo.TabRows == null)
                    {
                        projectTabInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    }
                    prjTabInfoLst.Add(projectTabInfo);

                    // The TableValidate is read from the same Table element and added alongside
                    // the table, so tableValidates lines up index for index with the returned
                    // list.
                    XmlHelper.XElementConvert<TableValidate>(tableValidate, item);
                    tableValidates.Add(tableValidate);
                }
            }

            return prjTabInfoLst;
        }

        /// <summary>
        /// Rebuilds the rows of table from the default block whose tableId equals table.Id, testing
        /// the link conditions against the current Values in prjInfos.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReloadTableDefaultData(XElement configEle, IList<ProjectNumberInfo> prjInfos, ProjectTable table)
        {
            // table.Id is placed directly into the XPath predicate. When no block matches, the
            // method returns before the existing rows are touched.
            XElement nodeTablesDefauktVal = configEle.XPathSelectElement("ProjectTablesDefaultValue/Table[@tableId='" + table.Id + "']");//专项表格的默认数据
            if (nodeTablesDefauktVal == null)
            {
                return;
            }
            // Existing rows, including rows added or edited since loading, are cleared only once a
            // defaults block is known to exist.
            if (table.TabRows != null && table.TabRows.Count > 0)
            {
                table.TabRows.Clear();
            }
            foreach (var item1 in nodeTablesDefauktVal.Elements("Group").ToList())
            {
                // Same two link conditions as in GetProjectTables: a group is dropped when its
                // linked field exists, differs from the link value, and does not overlap it after
                // splitting on ',' or '|'.
                if (item1.Attribute("linkId") != null && item1.Attribute("linkValue") != null)
                {
                    string linkId = XmlHelper.GetXmlAttributeValue(item1, "linkId");
                    string linkValue = XmlHelper.GetXmlAttributeValue(item1, "linkValue");
                    ProjectNumberInfo linkProjectInfoItem = prjInfos.FirstOrDefault(x => x.Id == linkId);
                    if (linkProjectInfoItem != null && (linkValue != linkProjectInfoItem.Value
                        && (string.IsNullOrEmpty(linkProjectInfoItem.Value) ||
                        (!string.IsNullOrEmpty(linkValue) && !linkProjectInfoItem.Value.Split(new char[] { ',', '|' }).Contains(linkValue)
                            && !linkValue.Split(new char[] { ',', '|' }).Contains(linkProjectInfoItem.Value))
                        )))
                    {
                        continue;
                    }

                }
                if (item1.Attribute("linkId1") != null && item1.Attribute("linkValue1") != null)
                {
                    string linkId1 = XmlHelper.GetXmlAttributeValue(item1, "linkId1");
                    string linkValue1 = XmlHelper.GetXmlAttributeValue(item1, "linkValue1");
                    ProjectNumberInfo linkProjectInfoItem1 = prjInfos.FirstOrDefault(x => x.Id == linkId1);
                    if (linkProjectInfoItem1 != null && (linkValue1 != linkProjectInfoItem1.Value
                        && (string.IsNullOrEmpty(linkProjectInfoItem1.Value) ||
                        (!string.IsNullOrEmpty(linkValue1) && !linkProjectInfoItem1.Value.Split(new char[] { ',', '|' }).Contains(linkValue1)
                            && !linkValue1.Split(new char[] { ',', '|' }).Contains(linkProjectInfoItem1.Value))
                        )))
                    {
                        continue;
                    }
                }
                ProjectSpecializedRowInfo prjTableRowValue = new ProjectSpecializedRowInfo();

                // A fresh GUID per rebuilt row means row ids change on every reload.
                prjTableRowValue.RowId = Guid.NewGuid().ToString();
                prjTableRowValue.IsDiabledDeleted = Helper.ToBool(XmlHelper.GetXmlAttributeValue(item1, "disabledDeleted"));
                ObservableDictionary<string, ProjectSpecializedInfo> rowTableSpecInfoList = new ObservableDictionary<string, ProjectSpecializedInfo>();

                // Uses the table's current TabColumns, so the columns must already be loaded. Each
                // column gets one dictionary entry, as in GetProjectTables.
                foreach (var itemColumn in table.TabColumns)
                {
                    ProjectSpecializedInfo dicItem = new ProjectSpecializedInfo();
                    rowTableSpecInfoList.Add(itemColumn.Id, dicItem);

                    XElement column = item1.Elements("ProjectInfo").FirstOrDefault(a => XmlHelper.GetXmlAttributeValue(a, "ProjectInfoId") == itemColumn.Id || XmlHelper.GetXmlAttributeValue(a, "name") == itemColumn.Name);

                    if (column != null)
                    {
                        // Unlike GetProjectTables, only name, value, formatValue and formatCodes
                        // are copied from the default cell; generateIdx, isEditWithDefault,
                        // linkHeaderId and comboxCanEditable are not applied here.
                        dicItem.Id = itemColumn.Id;
                        dicItem.WordShowIdx = itemColumn.WordShowIdx;
                        dicItem.IsDefaultDataDisabled = itemColumn.IsDefaultDataDisabled;
                        if (column.Attribute("name") != null)
                        {
                            dicItem.Name = column.Attribute("name").Value;
                        }
                        if (column.Attribute("value") != null)
                        {
                            dicItem.Value = column.Attribute("value").Value;
                        }
                        if (column.Attribute("formatValue") != null)
                        {
                            dicItem.FormatValue = column.Attribute("formatValue").Value;
                        }

                        if (column.Attribute("formatCodes") != null)
                        {
                            dicItem.FormatCodes = column.Attribute("formatCodes").Value;
                        }
                    }
                }
                prjTableRowValue.TabRows = rowTableSpecInfoList;
                if (table.TabRows == null)
                {
                    table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                }
                table.TabRows.Add(prjTableRowValue);
                // IsDefaultData is only set to true here. If every group is filtered out, the rows
                // stay empty and the flag keeps its previous value.
                table.IsDefaultData = true;
            }
        }


        /// <summary>
        /// 获取word document模型列表。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<WordTemplateConfigInfo> GetWordTemplateConfigList(BidderFileInfo prjFileInfo)
        {
            // Gathers WordTemplateConfigInfo entries from the doc lists under each
            // TemplateInfo/Templates in the config, keeping only the entries whose template link
            // conditions pass against prjFileInfo.ProjectInfoList.
            List<WordTemplateConfigInfo> modelLst = new List<WordTemplateConfigInfo>();
            List<XElement> modelXMLLst = prjFileInfo.XElementConfig.Elements("TemplateInfo").ToList();
            if (modelXMLLst != null)
            {
                foreach (XElement itemNode in modelXMLLst)
                {
                    string elenentAttributeName = XmlHelper.GetXmlAttributeValue(itemNode, "name");

                    // The Templates element is taken from the first TemplateInfo whose name
                    // attribute equals the current one's name.
                    XElement itemModel = prjFileInfo.XElementConfig.Elements("TemplateInfo").FirstOrDefault(a => XmlHelper.GetXmlAttributeValue(a, "name") == elenentAttributeName).Element("Templates");//已打开的文档模板,"WordTemplateConfig/TemplateInfo/Templates"
                    if (itemModel != null)
                    {
                        List<XElement> itemChildModelXMLLst = itemModel.Elements("doc").ToList();
                        if (itemChildModelXMLLst != null && itemChildModelXMLLst.Count > 0)
                        {
                            // Each call builds its own link-value cache, so cached field values
                            // are shared within one TemplateInfo but not across them; results of
                            // all sections accumulate in modelLst in document order.
                            GetVerificationResult(modelLst, itemChildModelXMLLst, prjFileInfo.ProjectInfoList);
                        }
                    }
                }
            }
            // When the project allows custom template editing, every collected config is marked
            // editable after filtering, whatever its own setting.
            if (prjFileInfo.IsCustEditTemplate)
            {
                foreach (var modelConfig in modelLst)
                {
                    modelConfig.IsWordCanEdit = true;
                }
            }

            return modelLst;
        }

       

        /// <summary>
        /// 获取下拉选取列表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<SelectInfo> GetProjectSelectList(BidderFileInfo prjFileInfo)
        {
            // Reads dropdown definitions from the SelectList section, leaving out any whose Id is
            // already in prjFileInfo.SelectList and any that has no Option children.
            List<SelectInfo> prjInfoLst = new List<SelectInfo>();
            XElement selectListNode = prjFileInfo.XElementConfig.Element("SelectList");
            if (selectListNode == null)
            {
                // Returns null, not an empty list, when the section is absent, so callers must
                // handle null.
                return null;
            }
            foreach (XElement itemNode in selectListNode.Elements("Select").ToList())
            {
                SelectInfo prjSelectInfo = new SelectInfo();
                // The Select element's attributes are converted first because the duplicate check
                // below uses the converted Id.
                XmlHelper.XElementConvert(prjSelectInfo, itemNode);
                if (prjFileInfo.SelectList.FirstOrDefault(a => a.Id == prjSelectInfo.Id) == null)
                {
                    List<XElement> optionList = itemNode.Elements("Option").ToList();
                    if (optionList == null || optionList.Count == 0)
                    {
                        continue;
                    }

                    // Options keep their document order in the new collection assigned to the
                    // select.
                    ThreadSafeObservableCollection<OptionInfo> optionInfoLst = new ThreadSafeObservableCollection<OptionInfo>();
                    foreach (var item in optionList)
                    {
                        OptionInfo optionInfo = new OptionInfo();
                        XmlHelper.XElementConvert(optionInfo, item);
                        optionInfoLst.Add(optionInfo);
                    }
                    prjSelectInfo.OptionList = optionInfoLst;

                    prjInfoLst.Add(prjSelectInfo);
                }
            }

            return prjInfoLst;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadProjectNumberValueFormDataXml(BidderFileInfo prjFileInfo)
        {
            // Overlays saved values from FileInfo.xml in BaseDir onto the project's fields, then
            // reads two project-wide flags from the root element. A project with no fields, or
            // with no saved file, is left unchanged.
            if (prjFileInfo == null || prjFileInfo.ProjectInfoList == null || prjFileInfo.ProjectInfoList.Count == 0)
            {
                return;
            }
            XmlDocument xDoc = new XmlDocument();
            // BaseDir is joined by plain concatenation, so it must end with a path separator; a
            // BaseDir of 'data\' gives 'data\FileInfo.xml'.
            string saveFilePath = prjFileInfo.BaseDir + "FileInfo.xml";
            if (System.IO.File.Exists(saveFilePath))
            {
                using (XmlReader xmlReader = XmlReader.Create(saveFilePath))
                {
                    xDoc.Load(xmlReader);
                }
            }
            else
            {
                return;
            }
            foreach (Model.ProjectNumberInfo item in prjFileInfo.ProjectInfoList)
            {
                ValidateInfo validItem = prjFileInfo.ValidateList.FirstOrDefault(o => o.Id == item.Id);
                // Finds the saved ProjectInfo by Id, and only when its Value is non-empty, so a
                // field saved with an empty value keeps its config value. The saved file uses
                // capitalized attribute names (Id, Value, DefaultValue, Type, IsSync, IsHide),
                // unlike the config.
                XmlNode xNode = xDoc.SelectSingleNode(string.Format("/FileVerification/ProjectInfos/ProjectInfo[@Id='{0}' and string-length(@Value)>0]", item.Id));
                if (xNode != null)
                {
                    if (xNode.Attributes["Value"] != null)
                    {
                        item.Value = xNode.Attributes["Value"].Value;
                    }
                    // DefaultValue, IsSync and IsHide replace the config values only when the
                    // saved attribute is present and non-empty.
                    if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(xNode, "DefaultValue")))
                    {
                        item.DefaultValue = XmlHelper.GetXmlAttributeValue(xNode, "DefaultValue");
                    }
                    string type = XmlHelper.GetXmlAttributeValue(xNode, "Type");
                    // A saved Type replaces both the field's type and its validation entry's type
                    // only when that ValidateInfo has IsDynamicType set; otherwise the configured
                    // type stands.
                    if (!string.IsNullOrEmpty(type) && validItem != null && validItem.IsDynamicType == true)
                    {
                        validItem.Type = type;
                        item.Type = type;
                    }

                    string isSync = XmlHelper.GetXmlAttributeValue(xNode, "IsSync");
                    if (!string.IsNullOrEmpty(isSync))
                    {
                        item.IsSync = Helper.ToBool(isSync);
                    }

                    string isHide = XmlHelper.GetXmlAttributeValue(xNode, "IsHide");
                    if (!string.IsNullOrEmpty(isHide))
                    {
                        item.IsHide = Helper.ToBool(isHide);
                    }
                }
            }

            // Each root flag is read only when its attribute exists, so a file without it leaves
            // the project's current setting.
            if (xDoc.DocumentElement.Attributes["IsAcceptConsortium"] != null)
            {
                prjFileInfo.IsAcceptConsortium = Helper.ToBool(XmlHelper.GetXmlAttributeValue(xDoc.DocumentElement, "IsAcceptConsortium"));
            }
            if (xDoc.DocumentElement.Attributes["IsNeedTbbh"] != null)
            {
                prjFileInfo.IsNeedTbbh = Helper.ToBool(XmlHelper.GetXmlAttributeValue(xDoc.DocumentElement, "IsNeedTbbh"));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadProjectNumberValueFormDataXml(BidderFileInfo prjFileInfo, List<ProjectNumberInfo> prjInfos)
        {
            // Same overlay as the one-argument overload, but applied to prjInfos. The guard and
            // the ValidateInfo lookup still use prjFileInfo, so its ProjectInfoList must be
            // non-empty and its ValidateList non-null even when prjInfos is a separate list. The
            // root flags are not read.
            if (prjFileInfo == null || prjFileInfo.ProjectInfoList == null || prjFileInfo.ProjectInfoList.Count == 0)
            {
                return;
            }
            XmlDocument xDoc = new XmlDocument();
            string saveFilePath = prjFileInfo.BaseDir + "FileInfo.xml";
            if (System.IO.File.Exists(saveFilePath))
            {
                using (XmlReader xmlReader = XmlReader.Create(saveFilePath))
                {
                    xDoc.Load(xmlReader);
                }
            }
            else
            {
                return;
            }
            foreach (Model.ProjectNumberInfo item in prjInfos)
            {
                ValidateInfo validItem = prjFileInfo.ValidateList.FirstOrDefault(o => o.Id == item.Id);
                XmlNode xNode = xDoc.SelectSingleNode(string.Format("/FileVerification/ProjectInfos/ProjectInfo[@Id='{0}' and string-length(@Value)>0]", item.Id));
                if (xNode != null)
                {
                    if (xNode.Attributes["Value"] != null)
                    {
                        item.Value = xNode.Attributes["Value"].Value;
                    }
                    if (!string.IsNullOrEmpty(XmlHelper.GetXmlAttributeValue(xNode, "DefaultValue")))
                    {
                        item.DefaultValue = XmlHelper.GetXmlAttributeValue(xNode, "DefaultValue");
                    }
                    string type = XmlHelper.GetXmlAttributeValue(xNode, "Type");
                    if (!string.IsNullOrEmpty(type) && validItem != null && validItem.IsDynamicType == true)
                    {
                        validItem.Type = type;
                        item.Type = type;
                    }

                    string isSync = XmlHelper.GetXmlAttributeValue(xNode, "IsSync");
                    if (!string.IsNullOrEmpty(isSync))
                    {
                        item.IsSync = Helper.ToBool(isSync);
                    }

                    string isHide = XmlHelper.GetXmlAttributeValue(xNode, "IsHide");
                    if (!string.IsNullOrEmpty(isHide))
                    {
                        item.IsHide = Helper.ToBool(isHide);
                    }
                }
            }
        }


        /// <summary>
        /// 获取专项表格
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadProjectTableValueFormDataXml(BidderFileInfo prjFileInfo)
        {
            // Replaces the rows of the project's tables with the rows saved in FileInfo.xml. A
            // table with no saved rows keeps the rows built from config defaults.
            if (prjFileInfo == null || prjFileInfo.ProjectTableList == null || prjFileInfo.ProjectTableList.Count == 0)
            {
                return;
            }
            string saveFilePath = prjFileInfo.BaseDir + "FileInfo.xml";
            if (File.Exists(saveFilePath) == false)
            {
                return;
            }
            // XElement.Load throws when FileInfo.xml exists but is not well-formed XML. The
            // File.Exists check above only covers a missing file.
            XElement xeleXml = XElement.Load(saveFilePath);

            // The tables as BaseDataWriteService.SaveDataToXml wrote them; tables the project
            // does not hold are skipped below.
            IEnumerable<XElement> listXmlTable = xeleXml.Elements("TableInfoList").Elements("TableInfo");

            if (listXmlTable.Count() > 0)
            {
                foreach (var xmlTable in listXmlTable)
                {
                    if (xmlTable.Attribute("Id") != null)
                    {
                        // Saved tables are matched to project tables by Id. A saved table without
                        // an Id, or with an Id the project does not hold, is ignored.
                        var projectTabInfo = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.Id == xmlTable.Attribute("Id").Value);
                        if (projectTabInfo != null)
                        {
                            if (xmlTable.Attribute("IsEnabled") != null)
                            {
                                // IsEnabled is kept as the raw attribute string, while IsUnion
                                // goes through Helper.ToBool.
                                projectTabInfo.IsEnabled = xmlTable.Attribute("IsEnabled").Value;
                            }
                            if (xmlTable.Attribute("IsUnion") != null)
                            {
                                projectTabInfo.IsUnion = Helper.ToBool(xmlTable.Attribute("IsUnion").Value);
                            }
                            // Both collections are created if missing, so that the column template
                            // and the row adds below can work on them.
                            if (projectTabInfo.TabColumns == null)
                            {
                                projectTabInfo.TabColumns = new List<ProjectSpecializedInfo>();
                            }
                            if (projectTabInfo.TabRows == null)
                            {
                                projectTabInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                            }

                            IEnumerable<XElement> rows = xmlTable.Elements("TableRowInfo");
                            int index = 0;
                            // Rows are cleared only when the saved table has at least one
                            // TableRowInfo; a saved table with no rows leaves the default rows in
                            // place.
                            if (rows.Count() > 0)
                            {
                                projectTabInfo.TabRows.Clear();
                                foreach (var row in rows)
                                {
                                    IEnumerable<XElement> cols = row.Elements("TableCellInfo");
                                    // A TableRowInfo without cells adds no row but still advances
                                    // index, so index counts saved rows rather than added rows.
                                    if (cols.Count() > 0)
                                    {
                                        ProjectSpecializedRowInfo prjSpecRowInfo = null;
                                        // The row at position index is reused if the collection
                                        // already holds one there; otherwise a new row with a GUID
                                        // RowId is created.
                                        if (projectTabInfo.TabRows.Count - 1 >= index)
                                        {
                                            prjSpecRowInfo = projectTabInfo.TabRows[index];
                                        }
                                        else
                                        {
                                            prjSpecRowInfo = new ProjectSpecializedRowInfo();
                                            prjSpecRowInfo.RowId = Guid.NewGuid().ToString();
                                        }

                                        // A saved row Id replaces the generated one, so a row
                                        // keeps its identity across a save and reload.
                                        if (row.Attribute("Id") != null)
                                        {
                                            prjSpecRowInfo.RowId = row.Attribute("Id").Value;
                                        }

                                        // Row flags use bool.TryParse, so any text other than true
                                        // or false (in any case) reads as false instead of
                                        // throwing.
                                        if (row.Attribute("isHideInEditView") != null)
                                        {
                                            bool isHide = false;
                                            bool.TryParse(row.Attribute("isHideInEditView").Value, out isHide);
                                            prjSpecRowInfo.IsHideInEditView = isHide;
                                        }
                                        if (row.Attribute("IsDiabledDeleted") != null)
                                        {
                                            bool isDis = false;
                                            bool.TryParse(row.Attribute("IsDiabledDeleted").Value, out isDis);
                                            prjSpecRowInfo.IsDiabledDeleted = isDis;
                                        }

                                        // A row without cells first gets one entry per defined
                                        // column, carrying that column's Name, Id, word index and
                                        // default-disabled flag, so columns missing from the file
                                        // still appear with empty values.
                                        if (prjSpecRowInfo.TabRows == null || prjSpecRowInfo.TabRows.Count == 0)
                                        {
                                            ObservableDictionary<string, ProjectSpecializedInfo> rowTableSpecInfoList = new ObservableDictionary<string, ProjectSpecializedInfo>();
                                            foreach (var col in projectTabInfo.TabColumns)
                                            {
                                                ProjectSpecializedInfo dicItem = new ProjectSpecializedInfo();
                                                dicItem.Name = col.Name;
                                                dicItem.Id = col.Id;
                                                dicItem.WordShowIdx = col.WordShowIdx;
                                                dicItem.IsDefaultDataDisabled = col.IsDefaultDataDisabled;
                                                rowTableSpecInfoList.Add(col.Id, dicItem);
                                            }
                                            prjSpecRowInfo.TabRows = rowTableSpecInfoList;
                                        }
                                        // Cells are processed in column-definition order, keyed by
                                        // each cell's position in TabColumns; an Id not among the
                                        // columns gets -1 and sorts first.
                                        foreach (var col in cols.OrderBy(x => projectTabInfo.TabColumns.FindIndex(y => y.Id == x.Attribute("Id").Value)))
                                        {
                                            ProjectSpecializedInfo column = null;
                                            // A cell whose Id matches an existing entry updates
                                            // that entry in place; otherwise a new entry is
                                            // created and added under its Id further down.
                                            if (prjSpecRowInfo.TabRows.ContainsKey(col.Attribute("Id").Value))
                                            {
                                                column = prjSpecRowInfo.TabRows[col.Attribute("Id").Value];
                                            }
                                            else
                                            {
                                                column = new ProjectSpecializedInfo();
                                            }
                                            if (col.Attribute("Id") != null)
                                            {
                                                column.Id = col.Attribute("Id").Value;
                                            }
                                            // A saved Type wins. Without one, the type comes from
                                            // the matching column definition, or is null if no
                                            // column matches.
                                            if (col.Attribute("Type") != null)
                                            {
                                                column.Type = col.Attribute("Type").Value;
                                            }
                                            else
                                            {
                                                column.Type = projectTabInfo.TabColumns.Where(a => a.Id == column.Id).Select(x => x.Type).FirstOrDefault();
                                            }

                                            // For cells whose Id is in TabColumns, Name,
                                            // WordShowIdx and IsDefaultDataDisabled always follow
                                            // the current column definition and the saved values
                                            // are ignored. Only cells for columns not in
                                            // TabColumns take these from their own attributes.
                                            if (projectTabInfo.TabColumns.Any(x => x.Id == column.Id))
                                            {
                                                column.Name = projectTabInfo.TabColumns.First(x => x.Id == column.Id).Name;
                                                column.WordShowIdx = projectTabInfo.TabColumns.First(x => x.Id == column.Id).WordShowIdx;
                                                column.IsDefaultDataDisabled = projectTabInfo.TabColumns.First(x => x.Id == column.Id).IsDefaultDataDisabled;
                                            }
                                            else
                                            {

                                                if (col.Attribute("Name") != null)
                                                {
                                                    column.Name = col.Attribute("Name").Value;
                                                }


                                                if (col.Attribute("wordShowIdx") != null)
                                                {
                                                    column.WordShowIdx = Helper.ToInt(col.Attribute("wordShowIdx").Value);
                                                }

                                                if (col.Attribute("isDefaultDataDisabled") != null)
                                                {
                                                    column.IsDefaultDataDisabled = Helper.ToBool(XmlHelper.GetXmlAttributeValue(col, "isDefaultDataDisabled"));
                                                }
                                            }
                                            // Value and the remaining per-cell settings are read
                                            // from the file for every cell, known column or not.
                                            if (col.Attribute("Value") != null)
                                            {
                                                column.Value = col.Attribute("Value").Value;
                                            }
                                            if (col.Attribute("IsUpdateLinkBookMarkContent") != null)
                                            {
                                                // Convert.ToBoolean accepts only 'True' or 'False'
                                                // (any case, surrounding whitespace allowed) and
                                                // throws FormatException for any other text, unlike
                                                // the TryParse used for the row flags.
                                                column.IsUpdateLinkBookMarkContent = Convert.ToBoolean(col.Attribute("IsUpdateLinkBookMarkContent").Value);
                                            }
                                            if (col.Attribute("LinkBookMarkName") != null)
                                            {
                                                column.LinkBookMarkName = col.Attribute("LinkBookMarkName").Value;
                                            }
                                            if (col.Attribute("IsColumnNameNumberIncrement") != null)
                                            {
                                                column.IsColumnNameNumberIncrement = Convert.ToBoolean(col.Attribute("IsColumnNameNumberIncrement").Value);
                                            }
                                            if (col.Attribute("IsSummaryColumn") != null)
                                            {
                                                column.IsSummaryColumn = Convert.ToBoolean(col.Attribute("IsSummaryColumn").Value);
                                            }

                                            // New entries are added here, after their properties
                                            // are set. FormatValue and FormatCodes, set just
                                            // below, still reach them because the dictionary holds
                                            // the same object reference.
                                            if (prjSpecRowInfo.TabRows.ContainsKey(col.Attribute("Id").Value) == false)
                                            {
                                                prjSpecRowInfo.TabRows.Add(column.Id, column);
                                            }

                                            if (col.Attribute("FormatValue") != null)
                                            {
                                                column.FormatValue = col.Attribute("FormatValue").Value;
                                            }
                                            if (col.Attribute("FormatCodes") != null)
                                            {
                                                column.FormatCodes = col.Attribute("FormatCodes").Value;
                                            }
                                        }
                                        // Only a newly created row is appended; a reused row is
                                        // already in the collection.
                                        if (projectTabInfo.TabRows.Count - 1 < index)
                                        {
                                            projectTabInfo.TabRows.Add(prjSpecRowInfo);
                                        }
                                    }
                                    index++;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 获取项目信息专用表的参数信息
        /// </summary>
        /// <param name="conifXelement"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ProjectInfoTabParam> GetProjectInfoTabParam(XElement conifXelement, IList<ProjectNumberInfo> projectInfoList, List<string> markIds = null)
        {
            // Returns the tab settings for the first TemplateInfo named ProjectInfo or
            // ProjectBaseInfo. The list is empty when the config, that section or its Templates
            // element is missing.
            List<ProjectInfoTabParam> prjtable = new List<ProjectInfoTabParam>();
            if (conifXelement != null)
            {
                var moduleElement = conifXelement.Elements("TemplateInfo").FirstOrDefault(p => p.Attribute("name").Value == "ProjectInfo" || p.Attribute("name").Value == "ProjectBaseInfo");
                if (moduleElement != null && moduleElement.Element("Templates") != null)
                {
                    // Only the top-level doc elements are passed on; GenerateProjectInfoTabParam
                    // descends into nested Templates itself.
                    List<XElement> allTables = moduleElement.Element("Templates").Elements("doc").ToList();
                    if (markIds != null)
                    {
                        // When markIds is given, only leaf docs whose id is in the list become
                        // tabs.
                        prjtable = GenerateProjectInfoTabParam(allTables, projectInfoList, markIds);
                    }
                    else
                    {
                        prjtable = GenerateProjectInfoTabParam(allTables, projectInfoList, null);
                    }
                }
            }


            return prjtable;
        }

        //生成项目信息选项卡配置
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ProjectInfoTabParam> GenerateProjectInfoTabParam(List<XElement> allNode, IList<ProjectNumberInfo> projectInfoList, List<string> markIds = null)
        {
            // Walks doc elements depth first. A doc with its own Templates child is a container
            // whose doc children are flattened into the result. Any other doc becomes one
            // ProjectInfoTabParam unless markIds or its link condition filters it out.
            List<ProjectInfoTabParam> prjtable = new List<ProjectInfoTabParam>();

            if (allNode != null && allNode.Count > 0)
            {
                // isDefault counts the nodes handled at this level so that only the first one not
                // skipped gets IsShowPage; each recursive call has its own counter. Example: if
                // the first doc is filtered out, the counter stays 0 and the second doc becomes
                // the shown page; if the first node is a container, the counter moves to 1 and no
                // leaf at this level is shown.
                int isDefault = 0;
                foreach (XElement oitem in allNode)
                {
                    if (oitem.Element("Templates") != null)
                    {
                        List<XElement> childItems = oitem.Element("Templates").Elements("doc").ToList();
                        if (childItems != null && childItems.Count > 0)
                        {
                            prjtable.AddRange(GenerateProjectInfoTabParam(childItems, projectInfoList, markIds));
                        }
                    }
                    else
                    {
                        // The markIds filter applies only to leaf docs; containers are always
                        // descended into.
                        if (markIds != null && markIds.Contains(XmlHelper.GetXmlAttributeValue(oitem, "id")) == false)
                        {
                            continue;
                        }

                        XAttribute pageSource = oitem.Attribute("pageSource");

                        XAttribute linkIdEle = oitem.Attribute("linkId");
                        XAttribute linkValueEle = oitem.Attribute("linkValue");
                        // Unlike the table rules, a tab with a linkId is also dropped when the
                        // linked field is hidden or when linkValue is missing, besides the
                        // value-mismatch rule. Example: a linked field 'A|B' with linkValue 'B'
                        // keeps the tab unless the field is hidden; an unknown linkId keeps it.
                        if (linkIdEle != null)
                        {
                            ProjectNumberInfo linkProjectInfoItem = projectInfoList.FirstOrDefault(x => x.Id == linkIdEle.Value);
                            if (linkProjectInfoItem != null && (linkProjectInfoItem.IsHide || linkValueEle == null || (linkValueEle.Value != linkProjectInfoItem.Value
                                && (string.IsNullOrEmpty(linkProjectInfoItem.Value) ||
                                (!string.IsNullOrEmpty(linkValueEle.Value) && !linkProjectInfoItem.Value.Split(new char[] { ',', '|' }).Contains(linkValueEle.Value)
                                    && !linkValueEle.Value.Split(new char[] { ',', '|' }).Contains(linkProjectInfoItem.Value))
                                ))))
                            {
                                continue;
                            }
                        }

                        // Leaf docs must carry id and name, since their Value is read directly.
                        // pageSource and tempId default to an empty string when absent.
                        ProjectInfoTabParam tabInfo = new ProjectInfoTabParam()
                        {
                            PageSource = pageSource == null ? "" : pageSource.Value,
                            TabId = oitem.Attribute("id").Value,
                            TabName = oitem.Attribute("name").Value,
                            TempId = oitem.Attribute("tempId") == null ? "" : oitem.Attribute("tempId").Value,
                            IsShowPage = (isDefault == 0 ? 1 : 0) != 0,
                            MarkName = XmlHelper.GetXmlAttributeValue(oitem, "markName")
                        };
                        prjtable.Add(tabInfo);
                    }

                    isDefault++;
                }
            }

            return prjtable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetVerificationResult(List<WordTemplateConfigInfo> prjModelInfo, List<XElement> prjModelXMLLst, ThreadSafeObservableCollection<ProjectNumberInfo> prjInfoT)
        {
            // Caches each linked field's Value by field id the first time a doc refers to it. The
            // cache is passed into the nested calls, so all docs under one TemplateInfo see the
            // value read at first use.
            Dictionary<string, string> markIdDickey = new Dictionary<string, string>();
            foreach (var itemNode in prjModelXMLLst)
            {
                // Only docs with a markName are considered; a doc without one is skipped together
                // with every doc nested under it.
                if (itemNode.Attribute("markName") != null)
                {
                    string templateLinkId = "";
                    if (itemNode.Attribute("templateLinkId") != null)
                    {
                        templateLinkId = itemNode.Attribute("templateLinkId").Value;
                        // A link id that matches no project field is never cached, so its
                        // condition cannot drop the doc.
                        if (prjInfoT.Any(x => x.Id == templateLinkId) && !markIdDickey.ContainsKey(templateLinkId))
                        {
                            markIdDickey.Add(templateLinkId, prjInfoT.Where(x => x.Id == templateLinkId).Select(x => x.Value).FirstOrDefault());
                        }
                        XAttribute templateLinkValue = itemNode.Attribute("templateLinkValue");
                        // A doc is dropped when templateLinkValue is present and the cached field
                        // value neither equals it nor appears among its '|' or ',' separated
                        // parts. Example: field value '2' with templateLinkValue '1|2' keeps the
                        // doc, while '3' drops it. The field value itself is not split, so a field
                        // value of '1,2' only matches a templateLinkValue of exactly '1,2'.
                        if (templateLinkValue != null && markIdDickey.ContainsKey(templateLinkId) && markIdDickey[templateLinkId] != templateLinkValue.Value
                            && !templateLinkValue.Value.Split(new char[] { '|', ',' }).Contains(markIdDickey[templateLinkId])
                            )
                        {
                            continue;
                        }
                    }

                    // The second and third link pairs use the same rule, and every pair present
                    // must pass for the doc to be kept.
                    string templateLinkId2 = "";
                    if (itemNode.Attribute("templateLinkId2") != null)
                    {
                        templateLinkId2 = itemNode.Attribute("templateLinkId2").Value;
                        if (prjInfoT.Any(x => x.Id == templateLinkId2) && !markIdDickey.ContainsKey(templateLinkId2))
                        {
                            markIdDickey.Add(templateLinkId2, prjInfoT.Where(x => x.Id == templateLinkId2).Select(x => x.Value).FirstOrDefault());
                        }

                        XAttribute templateLinkValue2 = itemNode.Attribute("templateLinkValue2");
                        if (templateLinkValue2 != null && markIdDickey.ContainsKey(templateLinkId2) && markIdDickey[templateLinkId2] != templateLinkValue2.Value
                            && !templateLinkValue2.Value.Split(new char[] { '|', ',' }).Contains(markIdDickey[templateLinkId2])
                            )
                        {
                            continue;
                        }
                    }

                    string templateLinkId3 = "";
                    if (itemNode.Attribute("templateLinkId3") != null)
                    {
                        templateLinkId3 = itemNode.Attribute("templateLinkId3").Value;
                        if (prjInfoT.Any(x => x.Id == templateLinkId3) && !markIdDickey.ContainsKey(templateLinkId3))
                        {
                            markIdDickey.Add(templateLinkId3, prjInfoT.Where(x => x.Id == templateLinkId3).Select(x => x.Value).FirstOrDefault());
                        }

                        XAttribute templateLinkValue3 = itemNode.Attribute("templateLinkValue3");
                        if (templateLinkValue3 != null && markIdDickey.ContainsKey(templateLinkId3) && markIdDickey[templateLinkId3] != templateLinkValue3.Value
                            && !templateLinkValue3.Value.Split(new char[] { '|', ',' }).Contains(markIdDickey[templateLinkId3])
                            )
                        {
                            continue;
                        }
                    }

                    // A kept doc is added before its children, so the results are in pre-order:
                    // each parent followed by its kept descendants.
                    prjModelInfo.Add(WordTemplateConfigInfo.FormXElment(itemNode));

                    // Descends into the doc's Templates/doc children only after the doc itself has
                    // passed its conditions.
                    GetVerificationResult(prjModelInfo, itemNode, prjInfoT, markIdDickey);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetVerificationResult(List<WordTemplateConfigInfo> prjModelInfo, XElement itemNode, ThreadSafeObservableCollection<ProjectNumberInfo> prjInfoT, Dictionary<string, string> markIdDickey)
        {
            // Applies the same markName check and the same three link-pair rules to the doc
            // children of itemNode's Templates element, recursing with the caller's cache so that
            // values cached at any depth are shared.
            XElement itemNodeXtt = itemNode.Element("Templates");
            if (itemNodeXtt != null)
            {
                List<XElement> docList = itemNodeXtt.Elements("doc").ToList();
                if (docList != null)
                {
                    foreach (var itemNode1 in docList)
                    {
                        if (itemNode1.Attribute("markName") != null)
                        {
                            string templateLinkId = "";
                            if (itemNode1.Attribute("templateLinkId") != null)
                            {
                                templateLinkId = itemNode1.Attribute("templateLinkId").Value;
                                if (prjInfoT.Any(x => x.Id == templateLinkId) && !markIdDickey.ContainsKey(templateLinkId))
                                {
                                    markIdDickey.Add(templateLinkId, prjInfoT.Where(x => x.Id == templateLinkId).Select(x => x.Value).FirstOrDefault());
                                }
                                XAttribute templateLinkValue = itemNode1.Attribute("templateLinkValue");
                                if (templateLinkValue != null && markIdDickey.ContainsKey(templateLinkId) && markIdDickey[templateLinkId] != templateLinkValue.Value
                                    && !templateLinkValue.Value.Split(new char[] { '|', ',' }).Contains(markIdDickey[templateLinkId])
                                    )
                                {
                                    continue;
                                }
                            }

                            string templateLinkId2 = "";
                            if (itemNode1.Attribute("templateLinkId2") != null)
                            {
                                templateLinkId2 = itemNode1.Attribute("templateLinkId2").Value;
                                if (prjInfoT.Any(x => x.Id == templateLinkId2) && !markIdDickey.ContainsKey(templateLinkId2))
                                {
                                    markIdDickey.Add(templateLinkId2, prjInfoT.Where(x => x.Id == templateLinkId2).Select(x => x.Value).FirstOrDefault());
                                }

                                XAttribute templateLinkValue2 = itemNode1.Attribute("templateLinkValue2");
                                if (templateLinkValue2 != null && markIdDickey.ContainsKey(templateLinkId2) && markIdDickey[templateLinkId2] != templateLinkValue2.Value
                                    && !templateLinkValue2.Value.Split(new char[] { '|', ',' }).Contains(markIdDickey[templateLinkId2])
                                    )
                                {
                                    continue;
                                }
                            }

                            string templateLinkId3 = "";
                            if (itemNode1.Attribute("templateLinkId3") != null)
                            {
                                templateLinkId3 = itemNode1.Attribute("templateLinkId3").Value;
                                if (prjInfoT.Any(x => x.Id == templateLinkId3) && !markIdDickey.ContainsKey(templateLinkId3))
                                {
                                    markIdDickey.Add(templateLinkId3, prjInfoT.Where(x => x.Id == templateLinkId3).Select(x => x.Value).FirstOrDefault());
                                }

                                XAttribute templateLinkValue3 = itemNode1.Attribute("templateLinkValue3");
                                if (templateLinkValue3 != null && markIdDickey.ContainsKey(templateLinkId3) && markIdDickey[templateLinkId3] != templateLinkValue3.Value
                                    && !templateLinkValue3.Value.Split(new char[] { '|', ',' }).Contains(markIdDickey[templateLinkId3])
                                    )
                                {
                                    continue;
                                }
                            }

                            prjModelInfo.Add(WordTemplateConfigInfo.FormXElment(itemNode1));
                            GetVerificationResult(prjModelInfo, itemNode1, prjInfoT, markIdDickey);
                        }
                    }

                }

            }
        }
    }
}
