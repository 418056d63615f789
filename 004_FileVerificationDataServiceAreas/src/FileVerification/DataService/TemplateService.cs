/*
 * Keeps template settings in XML: one template-list file beside the executable, held in memory for
 * the life of the instance, plus per-template configuration files that are opened by path on each
 * save. Template entries, base select options, title styles and header/footer entries are read
 * from and written to the in-memory tree, and each of those saves writes the whole tree back to
 * that file. Chapters, fields, select options, tables and attachment types are read from an
 * XElement the caller supplies. They are saved by loading the given file, editing that fresh tree
 * and saving it, so a save never changes an element a caller earlier passed to a getter. Chapter
 * trees come back from GetChapters as a flat list and are rebuilt recursively from Idx and
 * ParentIdx when saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using LiteDB;

namespace FileVerification.DataService
{
    /// <summary>
    /// 模板配置文件服务
    /// </summary>
    public class TemplateService : ITemplateService
    {
        /// <summary>
        /// Directory of the executing assembly, computed once for the type. The template-list path
        /// is built from it by plain string concatenation, and GetDirectoryName returns no trailing
        /// separator, so the appended constant must supply its own leading separator.
        /// </summary>
        private static string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Full path of the template-list file; every save against the in-memory tree writes here.
        /// </summary>
        private string filePath;

        /// <summary>
        /// In-memory root of the template-list file, loaded once in the constructor. Getters read
        /// this copy, so changes made to the file by anything else after construction are not seen,
        /// and each save overwrites the file with this whole tree.
        /// </summary>
        private XElement xmlEle;

        /// <summary>
        /// Creates the template-list file from a built-in XML body when it does not exist yet, then
        /// loads it. The creation must come first because XElement.Load throws on a missing file; a
        /// file that exists but holds malformed XML still makes Load throw here.
        /// </summary>
        public TemplateService()
        {
            filePath = dir + ConstHelper.TemplateXmlFileName;

            if (!File.Exists(filePath))
            {
                File.WriteAllText(filePath, ConstHelper.TemplateInfoXmlBody);
            }
           
            xmlEle = XElement.Load(filePath);
        }

        #region 模板信息

        /// <summary>
        /// Reads every Template element under any Templates element in the tree, in document order,
        /// and turns each attribute into a property, with the three flags going through ToBool.
        /// Nothing is cached, so each call rebuilds the list from the current in-memory tree.
        /// </summary>
        public List<TemplateInfo> GetTemplates()
        {
            List<TemplateInfo> lstInfo = new List<TemplateInfo>();
            var templates = xmlEle.XPathSelectElements("//Templates/Template");
            foreach (var item in templates)
            {
                lstInfo.Add(new TemplateInfo()
                {
                    Id = XmlHelper.GetXmlAttributeValue(item, "Id"),
                    Name = XmlHelper.GetXmlAttributeValue(item, "Name"),
                    ShowName = XmlHelper.GetXmlAttributeValue(item, "ShowName"),
                    TenderWay = XmlHelper.GetXmlAttributeValue(item, "TenderWay"),
                    ProjectType = XmlHelper.GetXmlAttributeValue(item, "ProjectType"),
                    Version = XmlHelper.GetXmlAttributeValue(item, "Version"),
                    Remark = XmlHelper.GetXmlAttributeValue(item, "Remark"),
                    IsPublish = XmlHelper.GetXmlAttributeValue(item, "IsPublish").ToBool(),
                    HasChapter = XmlHelper.GetXmlAttributeValue(item, "HasChapter").ToBool(),
                    IsCanEdit = XmlHelper.GetXmlAttributeValue(item, "IsCanEdit").ToBool(),
                    HeaderFooterId = XmlHelper.GetXmlAttributeValue(item, "HeaderFooterId"),
                });
            }
            return lstInfo;
        }

        /// <summary>
        /// Upserts one template entry and saves the file. A Templates element must already exist,
        /// otherwise the first lookup dereferences null. The entry is matched by Id first and then
        /// by Name, so an entry found by Id can be renamed, and an entry with a new Id but an
        /// existing Name overwrites that entry, its Id included.
        /// </summary>
        public void AddOrUpdateTemplateInfo(TemplateInfo templateInfo)
        {
            XElement xml = xmlEle.XPathSelectElement("//Templates");
            XElement templateNode = xml.XPathSelectElement("Template[@Id='" + templateInfo.Id + "']");
            if (templateNode == null)
            {
                templateNode = xml.XPathSelectElement("Template[@Name='" + templateInfo.Name + "']");
            }

            if (templateNode == null)
            {
                // Insert path: ShowName falls back to Name, and Version, Remark and HeaderFooterId
                // fall back to an empty string. The XAttribute constructor throws on a null value,
                // so Id, Name, TenderWay and ProjectType must be set. Boolean flags are written as
                // lowercase true or false.
                templateNode = new XElement("Template");
                templateNode.Add(new XAttribute("Id", templateInfo.Id));
                templateNode.Add(new XAttribute("Name", templateInfo.Name));
                templateNode.Add(new XAttribute("ShowName", templateInfo.ShowName ?? templateInfo.Name));
                templateNode.Add(new XAttribute("TenderWay", templateInfo.TenderWay));
                templateNode.Add(new XAttribute("ProjectType", templateInfo.ProjectType));
                templateNode.Add(new XAttribute("Version", templateInfo.Version ?? ""));
                templateNode.Add(new XAttribute("Remark", templateInfo.Remark ?? ""));
                templateNode.Add(new XAttribute("IsPublish", templateInfo.IsPublish));
                templateNode.Add(new XAttribute("HasChapter", templateInfo.HasChapter));
                templateNode.Add(new XAttribute("IsCanEdit", templateInfo.IsCanEdit));
                templateNode.Add(new XAttribute("HeaderFooterId", templateInfo.HeaderFooterId ?? ""));
                xml.Add(templateNode);
            }
            else
            {
                // Update path: SetAttributeValue removes an attribute when given null instead of
                // throwing, so a null Id, Name, TenderWay or ProjectType drops that attribute from
                // the existing entry.
                templateNode.SetAttributeValue("Id", templateInfo.Id);
                templateNode.SetAttributeValue("Name", templateInfo.Name);
                templateNode.SetAttributeValue("ShowName", templateInfo.ShowName ?? templateInfo.Name);
                templateNode.SetAttributeValue("TenderWay", templateInfo.TenderWay);
                templateNode.SetAttributeValue("ProjectType", templateInfo.ProjectType);
                templateNode.SetAttributeValue("Version", templateInfo.Version ?? "");
                templateNode.SetAttributeValue("Remark", templateInfo.Remark ?? "");
                templateNode.SetAttributeValue("IsPublish", templateInfo.IsPublish);
                templateNode.SetAttributeValue("HasChapter", templateInfo.HasChapter);
                templateNode.SetAttributeValue("IsCanEdit", templateInfo.IsCanEdit);
                templateNode.SetAttributeValue("HeaderFooterId", templateInfo.HeaderFooterId ?? "");
            }
            xmlEle.Save(filePath);
        }

        /// <summary>
        /// Removes the entry whose Id matches; unlike AddOrUpdateTemplateInfo there is no fallback
        /// to Name. The file is saved even when nothing matched, and a missing Templates element
        /// makes the lookup dereference null.
        /// </summary>
        public void DeleteTemplateInfo(TemplateInfo templateInfo)
        {
            XElement xml = xmlEle.XPathSelectElement("//Templates");
            XElement templateNode = xml.XPathSelectElement("Template[@Id='" + templateInfo.Id + "']");
            if (templateNode != null)
            {
                templateNode.Remove();
            }
            xmlEle.Save(filePath);
        }

        /// <summary>
        /// Replaces the whole template list with the given one, in list order. Each entry is built
        /// as on the insert path of AddOrUpdateTemplateInfo, with the same fallbacks and the same
        /// need for non-null Id, Name, TenderWay and ProjectType. Duplicate Ids are written as they
        /// come.
        /// </summary>
        public void SaveTemplateInfoList(IList<TemplateInfo> templateInfos)
        {
            XElement xml = xmlEle.XPathSelectElement("//Templates");
           
            // RemoveNodes drops every child node of Templates, comments included, so an empty list
            // leaves an empty Templates element.
            xml.RemoveNodes();
            foreach (var templateInfo in templateInfos)
            {
                XElement templateNode = new XElement("Template");
                templateNode.Add(new XAttribute("Id", templateInfo.Id));
                templateNode.Add(new XAttribute("Name", templateInfo.Name));
                templateNode.Add(new XAttribute("ShowName", templateInfo.ShowName ?? templateInfo.Name));
                templateNode.Add(new XAttribute("TenderWay", templateInfo.TenderWay));
                templateNode.Add(new XAttribute("ProjectType", templateInfo.ProjectType));
                templateNode.Add(new XAttribute("Version", templateInfo.Version ?? ""));
                templateNode.Add(new XAttribute("Remark", templateInfo.Remark ?? ""));
                templateNode.Add(new XAttribute("IsPublish", templateInfo.IsPublish));
                templateNode.Add(new XAttribute("HasChapter", templateInfo.HasChapter));
                templateNode.Add(new XAttribute("IsCanEdit", templateInfo.IsCanEdit));
                templateNode.Add(new XAttribute("HeaderFooterId", templateInfo.HeaderFooterId ?? ""));
                xml.Add(templateNode);
            }
            // The file is written once, after all entries are built. If building an entry throws,
            // the in-memory Templates is already cleared but the file on disk is unchanged.
            xmlEle.Save(filePath);
        }
        #endregion


        /// <summary>
        /// 获取所有基础选项
        /// </summary>
        /// <returns></returns>
        public List<SelectInfo> GetBaseSelectInfos()
        {
            // ConfigInfoService parses the select options of the template-list file from the
            // in-memory root; the same helper serves per-template files through GetSelectInfos.
            return ConfigInfoService.GetSelectInfos(xmlEle);
        }


        /// <summary>
        /// 保存基础选项
        /// </summary>
        public void SaveBaseSelectInfos(List<SelectInfo> selectInfos)
        {
            // ConfigInfoService edits the in-memory root, and the save then persists it; without
            // the save the change would stay only in memory until another save wrote the file.
            ConfigInfoService.BuildSelectInfos(xmlEle, selectInfos);
            xmlEle.Save(filePath);
        }

        #region 章节

        /// <summary>
        /// 获取章节信息
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public IList<WordTemplateConfigInfo> GetChapters(XElement xmlElement)
        {
            List<WordTemplateConfigInfo> lstChapters = new List<WordTemplateConfigInfo>();
            // Without a WordInfo/Chapters element the result is empty.
            XElement wordInfoChapterNode = xmlElement.XPathSelectElement("//WordInfo/Chapters");
            if (wordInfoChapterNode != null)
            {
                // The leading // searches the whole tree the element belongs to, not only below
                // the Chapters node. Nested child chapters written by ShuaXinChapterChildNodes are
                // therefore returned too, parents before children in document order, as one flat
                // list, and the hierarchy survives only through Idx and ParentIdx.
                var chapterNodes = wordInfoChapterNode.XPathSelectElements("//Chapter");
                foreach (var item in chapterNodes)
                {
                    // Top-level chapters are saved without a ParentIdx attribute. For a round trip
                    // through SaveChapter, which treats ParentIdx 0 as top level, ToDecimal must
                    // give 0 for that missing value.
                    lstChapters.Add(new WordTemplateConfigInfo()
                    {
                        Idx = XmlHelper.GetXmlAttributeValue(item, "Idx").ToDecimal(),
                        ParentIdx = XmlHelper.GetXmlAttributeValue(item, "ParentIdx").ToDecimal(),
                        Name = XmlHelper.GetXmlAttributeValue(item, "Name"),
                        BookMark = XmlHelper.GetXmlAttributeValue(item, "BookMark"),
                        DocumentUrl = XmlHelper.GetXmlAttributeValue(item, "DocumentUrl"),
                        IsWordCanEdit = XmlHelper.GetXmlAttributeValue(item, "IsWordCanEdit").ToBool(),
                        IsBuildBookMark = XmlHelper.GetXmlAttributeValue(item, "IsBuildBookMark").ToBool(),
                        IsInsertCatalog = XmlHelper.GetXmlAttributeValue(item, "IsInsertCatalog").ToBool(),
                        IsHtChapter = XmlHelper.GetXmlAttributeValue(item, "IsHtChapter").ToBool(),
                        IsBidChapter = XmlHelper.GetXmlAttributeValue(item, "IsBidChapter").ToBool(),
                        IsSplitBuild = XmlHelper.GetXmlAttributeValue(item, "IsSplitBuild").ToBool(),
                        IsPageNumberStart = XmlHelper.GetXmlAttributeValue(item, "IsPageNumberStart").ToBool(),
                        ContainwordFieldName = XmlHelper.GetXmlAttributeValue(item, "ContainwordFieldName"),
                        SelectTitleStyleId = XmlHelper.GetXmlAttributeValue(item, "SelectTitleStyleId")
                    });
                }
            }
            return lstChapters;
        }

        /// <summary>
        /// 保存章节
        /// </summary>
        /// <param name="templateConfigPath"></param>
        /// <param name="chapters"></param>
        public void SaveChapter(string templateConfigPath, IList<WordTemplateConfigInfo> chapters)
        {
            // Works on a fresh load of the given file rather than on the in-memory tree or on an
            // element a caller passed to GetChapters. If the file has no WordInfo/Chapters
            // element, nothing is changed and the file is not written.
            XElement xmlElement = XElement.Load(templateConfigPath);
            XElement wordInfoChapterNode = xmlElement.XPathSelectElement("//WordInfo/Chapters");
            if (wordInfoChapterNode != null)
            {
                // The chapters stand directly under WordInfo/Chapters, where GetChapters reads them.
                XElement chapterNode = wordInfoChapterNode;
                if (chapterNode != null)
                {
                    // All existing chapters are replaced. Only chapters with ParentIdx 0 are
                    // written at this level, in list order, and ShuaXinChapterChildNodes adds
                    // their descendants. A chapter whose ParentIdx matches no Idx that is reached
                    // from the top is dropped. Example: Idx 1 (parent 0), 1.1 (parent 1) and 2
                    // (parent 0) give Chapter 1 holding Chapters/Chapter 1.1, then Chapter 2.
                    chapterNode.RemoveNodes();
                    var parentChapters = chapters.Where(x => x.ParentIdx == 0).ToArray();
                    foreach (var item in parentChapters)
                    {
                        XElement chapter = new XElement("Chapter");
                        // Name, BookMark and DocumentUrl go straight into XAttribute constructors,
                        // which throw on null, so they must be set. Top-level chapters get no
                        // ParentIdx attribute.
                        chapter.Add(new XAttribute("Idx", item.Idx.ToString()));
                        chapter.Add(new XAttribute("Name", item.Name));
                        chapter.Add(new XAttribute("BookMark", item.BookMark));
                        chapter.Add(new XAttribute("DocumentUrl", item.DocumentUrl));
                        // Flags are written only when true, and an absent attribute stands for
                        // false when read back. SelectTitleStyleId is likewise left out when
                        // empty, while ContainwordFieldName is always written, empty when null.
                        if (item.IsWordCanEdit)
                        {
                            chapter.Add(new XAttribute("IsWordCanEdit", "true"));
                        }
                        if (item.IsBuildBookMark == true)
                        {
                            chapter.Add(new XAttribute("IsBuildBookMark", "true"));
                        }
                        if (item.IsInsertCatalog == true)
                        {
                            chapter.Add(new XAttribute("IsInsertCatalog", "true"));
                        }
                        if (item.IsBidChapter == true)
                        {
                            chapter.Add(new XAttribute("IsBidChapter", "true"));
                        }
                        if (item.IsHtChapter == true)
                        {
                            chapter.Add(new XAttribute("IsHtChapter", "true"));
                        }
                        if (item.IsSplitBuild)
                        {
                            chapter.Add(new XAttribute("IsSplitBuild", "true"));
                        }
                        if (item.IsPageNumberStart)
                        {
                            chapter.Add(new XAttribute("IsPageNumberStart", "true"));
                        }
                        if (!string.IsNullOrEmpty(item.SelectTitleStyleId))
                        {
                            chapter.Add(new XAttribute("SelectTitleStyleId", item.SelectTitleStyleId));
                        }
                        chapter.Add(new XAttribute("ContainwordFieldName", item.ContainwordFieldName ?? ""));
                        chapterNode.Add(chapter);
                        // Children are found in the full list by this chapter's Idx, so two
                        // chapters sharing an Idx would each receive the same children.
                        ShuaXinChapterChildNodes(chapters, item.Idx, chapter);
                    }
                }
                xmlElement.Save(templateConfigPath);
            }
        }

        #endregion

        #region 字段

        /// <summary>
        /// 获取指定标段的字段信息
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public IList<ValidateInfo> GetFields(XElement xmlElement)
        {
            // Collects items from every Field element in the tree, in document order. Each Field
            // must have an Items child: Element returns null when it is missing, and calling
            // Elements on that null throws.
            List<ValidateInfo> lstField = new List<ValidateInfo>();
            var tenderNodes = xmlElement.XPathSelectElements("//Field");
            foreach (var tenderNode in tenderNodes)
            {
                var tenderId = XmlHelper.GetXmlAttributeValue(tenderNode.Parent, "Id");
                //避免重复添加，因为在项目工程都含有相同字段，
                //关键点：Id不同，是在加载的时候 以Code为Id加入的ValidateInfo列表，所以会导致字段重复加载
                var itemChinNodes = tenderNode.Element("Items").Elements("Item").ToList();

                if (itemChinNodes != null && itemChinNodes.Count > 0)
                {
                    foreach (var itemChinNode in itemChinNodes)
                    {
                        // An item is skipped when its lowercase id attribute equals the Id of a
                        // field already collected, so the first occurrence in document order wins.
                        // The check scans the growing list for each item.
                        if (!lstField.Any(a => XmlHelper.GetXmlAttributeValue(itemChinNode, "id") == a.Id))
                        {
                            ValidateInfo validateInfo = new ValidateInfo();
                            // XmlHelper.XElementConvert fills the new object from the item's
                            // attributes, and its return value is what gets stored.
                            validateInfo = XmlHelper.XElementConvert<ValidateInfo>(validateInfo, itemChinNode);
                            lstField.Add(validateInfo);
                        }
                    }
                }
            }
            return lstField;
        }
        /// <summary>
        /// 保存指定标段字段信息
        /// </summary>
        /// <param name="templateConfigPath"></param>
        /// <param name="fields"></param>
        /// <param name="isAddOrUpdate"></param>
        public void SaveField(string templateConfigPath, IList<ValidateInfo> fields, bool isAddOrUpdate = false)
        {
            // Edits a fresh load of the file. If there is no Field/Items element, a Field holding
            // an empty Items is appended to the root. If there are several, only the first in
            // document order is used.
            XElement xmlElement = XElement.Load(templateConfigPath);
            // Fields are written as GetFields reads them: Field/Items/Item under the model's
            // attribute names. An item is matched by its Word field name.
            XElement itemsNode = xmlElement.XPathSelectElement("//Field/Items");
            if (itemsNode == null)
            {
                itemsNode = new XElement("Items");
                xmlElement.Add(new XElement("Field", itemsNode));
            }
            // Unless merging, every existing item is removed, so the given list becomes the
            // complete field set.
            if (!isAddOrUpdate)
            {
                itemsNode.RemoveNodes();
            }
            // ConfigInfoService.SetLinkCommandNames is called on the whole list before any item is
            // serialized, so anything it sets on the fields is part of what gets written.
            ConfigInfoService.SetLinkCommandNames(fields);
            foreach (var field in fields)
            {
                // WordFieldName is matched against the stored wordFieldName attribute, with null
                // treated as empty, and ReplaceWith keeps the item's position. Example when
                // merging: existing items A and B with fields B' and C give A, B', C. Without
                // merging, two fields with the same WordFieldName leave one item, the later one,
                // because the second replaces the first.
                XElement itemNode = itemsNode.Elements("Item").FirstOrDefault(x => x.GetXmlAttributeValue("wordFieldName") == (field.WordFieldName ?? ""));
                if (itemNode == null)
                {
                    itemsNode.Add(ToXElement("Item", field));
                }
                else
                {
                    itemNode.ReplaceWith(ToXElement("Item", field));
                }
            }
            xmlElement.Save(templateConfigPath);
        }

        /// <summary>
        /// Writes an object's members under the names XmlHelper.XElementConvert reads them by (their
        /// ValidateXml names); empty values and false flags are left out, as the reader's defaults.
        /// </summary>
        private static XElement ToXElement(string elementName, object obj)
        {
            XElement element = new XElement(elementName);
            // Only public instance properties that can be both read and written are considered. A
            // property without ValidateXmlAttribute is skipped without its getter being called.
            foreach (var propertyInfo in obj.GetType().GetProperties().Where(x => x.CanRead && x.CanWrite))
            {
                var validateXmlAttribute = Attribute.GetCustomAttribute(propertyInfo, typeof(ValidateXmlAttribute)) as ValidateXmlAttribute;
                var value = validateXmlAttribute == null ? null : propertyInfo.GetValue(obj);
                // Only a boxed bool false counts as false here. An int 0 is not equal to false and
                // is written as 0, while null and an empty string are dropped. A bool that gets
                // through is true and is written as lowercase true, and other values use ToString.
                // Because SetAttributeValue is used, a later property mapped to the same name
                // overwrites an earlier one.
                if (value != null && !false.Equals(value) && value.ToString() != "")
                {
                    element.SetAttributeValue(validateXmlAttribute.Name, value is bool ? "true" : value.ToString());
                }
            }
            return element;
        }
        #endregion

        #region 项目特性
        /// <summary>
        /// 获取指定标段的选项
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public IList<SelectInfo> GetSelectInfos(XElement xmlElement)
        {
            // Same ConfigInfoService parsing as GetBaseSelectInfos, applied to a per-template
            // element the caller supplies.
            return ConfigInfoService.GetSelectInfos(xmlElement);
        }

        /// <summary>
        /// 保存指定标段的选项
        /// </summary>
        /// <param name="templateConfigPath"></param>
        /// <param name="selects"></param>
        /// <param name="isAddOrUpdate"></param>
        public void SaveSelectInfo(string templateConfigPath,IList<SelectInfo> selects,bool isAddOrUpdate=false)
        {
             // Loads the file, lets ConfigInfoService rebuild or merge the options in that tree
             // according to isAddOrUpdate, and saves it. The in-memory template list is not
             // touched.
             XElement xmlElement = XElement.Load(templateConfigPath);
             ConfigInfoService.BuildSelectInfos(xmlElement, selects, isAddOrUpdate);
             xmlElement.Save(templateConfigPath);
        }
        #endregion

        #region 表格

        /// <summary>
        /// 获取指定标段的表格信息
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public IList<ProjectTable> GetTables(XElement xmlElement)
        {
            List<ProjectTable> lstTable = new List<ProjectTable>();
            // Only a Tabs element directly under the given element is read, not one deeper in the
            // tree; without it the result is empty.
            XElement tabsNode = xmlElement.Element("Tabs");
            if (tabsNode == null)
            {
                return lstTable;
            }

            //避免重复添加，因为在项目工程都含有相同表格，
            //关键点：Id不同，是在加载的时候 以Code为Id加入的列表，所以会导致表格重复加载
            var tabNodes = tabsNode.Elements("Tab");
            foreach (var item in tabNodes)
            {
                // Same rule as GetFields: a Tab whose lowercase id attribute matches an Id already
                // collected is skipped, so the first one wins.
                if (!lstTable.Any(a => XmlHelper.GetXmlAttributeValue(item, "id") == a.Id))
                {
                    ProjectTable projectTable = new ProjectTable();
                    XmlHelper.XElementConvert(projectTable, item);
                    // Each Columns child describes one column. Columns flagged IsHide are left out
                    // of TabColumns, and since rows are built from TabColumns, their cell values
                    // are not loaded either.
                    var columns = item.Elements("Columns");
                    if (columns != null)
                    {
                        List<ProjectSpecializedInfo> columnNames = new List<ProjectSpecializedInfo>();
                        foreach (var column in columns)
                        {
                            ProjectSpecializedInfo info = new ProjectSpecializedInfo();
                            XmlHelper.XElementConvert(info, column);
                            if (!info.IsHide)
                            {
                                columnNames.Add(info);
                            }
                        }
                        projectTable.TabColumns = columnNames;
                        // TabRows starts as an empty collection even when the table has no Rows
                        // element, so callers get an empty collection rather than null.
                        projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        // Rows are kept apart from the Tab, in a Rows element whose uppercase Id
                        // attribute equals the table's Id. The leading // finds it under any Tabs
                        // element in the tree.
                        XElement rowsNode = xmlElement.XPathSelectElement("//Tabs/Rows[@Id='" + projectTable.Id + "']");
                        if (rowsNode != null)
                        {
                            var rows = rowsNode.Elements("Row");
                            foreach (var row in rows)
                            {
                                ProjectSpecializedRowInfo rowInfo = new ProjectSpecializedRowInfo();
                                // RowId is a new GUID on every load and is not stored in the file,
                                // so it identifies a row only within one loaded list.
                                rowInfo.RowId = Guid.NewGuid().ToString();
                                rowInfo.TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                                // Each row gets one cell per visible column, keyed by column Id
                                // and in column order, even when the row has no Col for that
                                // column. Such a cell copies the column's identity and display
                                // settings, but no Value is assigned.
                                foreach (var column in projectTable.TabColumns)
                                {
                                    ProjectSpecializedInfo info = new ProjectSpecializedInfo();
                                    info.Name = column.Name;
                                    info.Id = column.Id;
                                    info.WordShowIdx = column.WordShowIdx;
                                    info.IsDefaultDataDisabled = column.IsDefaultDataDisabled;
                                    var columnNode = row.XPathSelectElement("Col[@Id='" + column.Id + "']");
                                    if (columnNode != null)
                                    {
                                        info.Value = XmlHelper.GetXmlAttributeValue(columnNode, "Value");
                                    }
                                    rowInfo.TabRows.Add(column.Id, info);
                                }
                                projectTable.TabRows.Add(rowInfo);
                            }
                        }
                        lstTable.Add(projectTable);
                    }
                }
            }
            return lstTable;
        }
        /// <summary>
        /// 保存指定标段的表格
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="tables"></param>
        /// <param name="isAddOrUpdate"></param>
        public void SaveTable(string configPath,IList<ProjectTable> tables,bool isAddOrUpdate=false)
        {
            // This local xmlEle hides the field of the same name, so everything below edits only
            // the file at configPath and not the template-list file.
            XElement xmlEle = XElement.Load(configPath);

            // Tables are written as GetTables reads them: Tabs/Tab (with its Columns) and
            // Tabs/Rows, under the model's attribute names.
            XElement tabsNode = xmlEle.Element("Tabs");
            if (tabsNode == null)
            {
                tabsNode = new XElement("Tabs");
                xmlEle.Add(tabsNode);
            }
            // When not adding or updating, all existing tables and rows are cleared first and the
            // given list becomes the complete set. Otherwise entries are merged by Id.
            if (!isAddOrUpdate)
            {
                tabsNode.RemoveNodes();
            }
            // Sheet Idx numbering starts at 2 and rises by one per table, in list order, within
            // this call only. A merge call renumbers just the sheets it touches, again from 2.
            // Example: tables with Ids A and B get sheets Key TabA Idx 2 and Key TabB Idx 3.
            int idx = 2;
            // Sheet entries are kept up to date only when the file already has an ExcelSheets
            // element, and that element must then hold a Tender child. Clearing Tabs above leaves
            // ExcelSheets alone, so sheets of tables absent from the list remain.
            XElement excelSheetsNode = xmlEle.XPathSelectElement("//ExcelSheets");
            
            foreach (var tabInfo in tables)
            {
                if (excelSheetsNode != null)
                {
                    XElement tenderNode = excelSheetsNode.Element("Tender");
                    // The leading // looks for the sheet anywhere in the tree, not only under this
                    // Tender. An existing sheet is emptied with RemoveAll, attributes included,
                    // because adding an attribute whose name is already present throws. A new
                    // sheet is appended to Tender.
                    XElement sheetNode = tenderNode.XPathSelectElement("//Sheet[@Key='Tab" + tabInfo.Id + "']");
                    if (sheetNode == null)
                    {
                        sheetNode = new XElement("Sheet");
                        tenderNode.Add(sheetNode);
                    }
                    else
                    {
                        sheetNode.RemoveAll();
                    }
                    sheetNode.Add(new XAttribute("Key", "Tab" + tabInfo.Id));
                    sheetNode.Add(new XAttribute("Idx", (idx++).ToString()));
                    sheetNode.Add(new XAttribute("Tab", tabInfo.Name));
                    sheetNode.Add(new XAttribute("TableType", "row"));                        
                }

                // The Tab and every entry of TabColumns are serialized through ToXElement, each
                // column as a Columns child, including any column flagged IsHide. TabColumns must
                // not be null.
                XElement tabNode = ToXElement("Tab", tabInfo);
                foreach (var column in tabInfo.TabColumns)
                {
                    tabNode.Add(ToXElement("Columns", column));
                }
                // An existing Tab is found by the same lowercase id attribute that GetTables
                // deduplicates on, and ReplaceWith keeps its place among the other tables.
                XElement oldTabNode = tabsNode.Elements("Tab").FirstOrDefault(x => x.GetXmlAttributeValue("id") == tabInfo.Id);
                if (oldTabNode == null)
                {
                    tabsNode.Add(tabNode);
                }
                else
                {
                    oldTabNode.ReplaceWith(tabNode);
                }
                // Rows are rewritten only when the table has rows. With no rows, an existing Rows
                // element for this Id is kept when merging, and it was already removed when not
                // merging.
                if (tabInfo.TabRows != null && tabInfo.TabRows.Count > 0)
                {
                    // Looked up as a direct child of Tabs. An existing Rows element is emptied
                    // with RemoveAll so that re-adding Id and Name does not hit a duplicate
                    // attribute and old Row elements disappear.
                    XElement rowNode = tabsNode.XPathSelectElement("Rows[@Id='" + tabInfo.Id + "']");
                    if (rowNode == null)
                    {
                        rowNode = new XElement("Rows");
                        tabsNode.Add(rowNode);
                    }
                    else
                    {
                        rowNode.RemoveAll();
                    }
                    rowNode.Add(new XAttribute("Id", tabInfo.Id));
                    rowNode.Add(new XAttribute("Name", tabInfo.Name));
                    foreach (var row in tabInfo.TabRows)
                    {
                        XElement rowN = new XElement("Row");
                        // Each row stores one Col for every column in TabColumns, in column order,
                        // with the column's Id and Name. The value comes from the row's cell keyed
                        // by that Id, and a missing cell or a null value is stored as an empty
                        // string.
                        foreach (var column in tabInfo.TabColumns)
                        {
                            XElement col = new XElement("Col");
                            col.Add(new XAttribute("Id", column.Id));
                            col.Add(new XAttribute("ColName", column.Name));
                            var value = row.TabRows.Where(x => x.Key == column.Id).Select(x => x.Value.Value).FirstOrDefault();
                            col.Add(new XAttribute("Value", value == null ? "" : value));
                            rowN.Add(col);
                        }
                        rowNode.Add(rowN);
                    }
                }
            }
            xmlEle.Save(configPath);
        }

        #endregion

        #region 附件

        public IList<AttachmentFileInfo> GetAttachFileType(XElement xmlElement)
        {
            List<AttachmentFileInfo> info = new List<AttachmentFileInfo>();
            // Reads every AttachmentFile under any AttachmentFiles element in document order; Idx
            // stays a string.
            var rowNodes = xmlElement.XPathSelectElements("//AttachmentFiles/AttachmentFile");
            foreach (var row in rowNodes)
            {
                info.Add(new AttachmentFileInfo()
                {
                    Idx = XmlHelper.GetXmlAttributeValue(row, "Idx"),
                    FileTypeStr = XmlHelper.GetXmlAttributeValue(row, "FileTypeStr"),
                    FileFormat = XmlHelper.GetXmlAttributeValue(row, "FileFormat"),
                    IsDelete = XmlHelper.GetXmlAttributeValue(row, "IsDelete").ToBool(),
                });
            }
            return info;
        }

        /// <summary>
        /// Replaces all attachment types in the given file, in list order. Unlike SaveTitleStyle
        /// and SaveHeaderFooter, this does not create the container, so the file must already have
        /// an AttachmentFiles element. IsDelete is always written as lowercase true or false, while
        /// Idx, FileTypeStr and FileFormat must be non-null for the XAttribute constructor.
        /// </summary>
        public void SaveAttachFileType(string templateConfigPath, IList<AttachmentFileInfo> attachmentFiles)
        {
            XElement xmlEle = XElement.Load(templateConfigPath);
            XElement afs = xmlEle.XPathSelectElement("//AttachmentFiles");
            afs.RemoveNodes();
            foreach (var info in attachmentFiles)
            {
                XElement af = new XElement("AttachmentFile");
                af.Add(new XAttribute("Idx", info.Idx));
                af.Add(new XAttribute("FileTypeStr", info.FileTypeStr));
                af.Add(new XAttribute("FileFormat", info.FileFormat));
                af.Add(new XAttribute("IsDelete", info.IsDelete));
                afs.Add(af);
            }
            xmlEle.Save(templateConfigPath);
        }

        #endregion


        #region 标题样式

        /// <summary>
        /// 获取模板中设置的标题样式
        /// </summary>
        /// <returns></returns>
        public List<TitleStyleInfo> GetTitleStyleList()
        {
            List<TitleStyleInfo> list = new List<TitleStyleInfo>();
            // Title styles come from the in-memory template-list tree, in document order.
            var nodes = xmlEle.XPathSelectElements("//TitleStyleList/TitleStyle");
            foreach (var node in nodes)
            {
                // FontSize goes through int.Parse, which throws when the attribute is absent or
                // not an integer, so one bad entry fails the whole call. SaveTitleStyle always
                // writes FontSize, so entries it saved parse.
                list.Add(new TitleStyleInfo()
                {
                    TitleStyleId = node.GetXmlAttributeValue("TitleStyleId"),
                    TitleStyleName = node.GetXmlAttributeValue("TitleStyleName"),
                    TypeFace = node.GetXmlAttributeValue("TypeFace"),
                    FontSize = int.Parse(node.GetXmlAttributeValue("FontSize")),
                    FontColor = node.GetXmlAttributeValue("FontColor"),
                    FontBackgroundColor = node.GetXmlAttributeValue("FontBackgroundColor"),
                    IsFontBold = node.GetXmlAttributeValue("IsFontBold").ToBool(),
                    IsFontItalic = node.GetXmlAttributeValue("IsFontItalic").ToBool(),
                    IsTextStrikeout = node.GetXmlAttributeValue("IsTextStrikeout").ToBool(),
                    TextUnderline = node.GetXmlAttributeValue("TextUnderline"),
                });
            }
            return list;
        }
        /// <summary>
        /// 获取模板中设置的标书正文页眉页脚
        /// </summary>
        /// <returns></returns>
        public List<HeaderFooterInfo> GetHeaderFooterList()
        {
            List<HeaderFooterInfo> list = new List<HeaderFooterInfo>();
            // Header/footer entries come from the in-memory template-list tree, in document order.
            var nodes = xmlEle.XPathSelectElements("//HeaderFooterList/HeaderFooter");
            foreach (var node in nodes)
            {
                list.Add(new HeaderFooterInfo()
                {
                    HfId = node.GetXmlAttributeValue("HfId"),
                    HfName = node.GetXmlAttributeValue("HfName"),
                    HText= node.GetXmlAttributeValue("HText"),
                    FText = node.GetXmlAttributeValue("FText"),
                    HLastRowPosition = node.GetXmlAttributeValue("HLastRowPosition"),
                    FLastRowPosition = node.GetXmlAttributeValue("FLastRowPosition"),
                });
            }
            return list;
        }

        /// <summary>
        /// Replaces every title style in the in-memory tree and saves the template-list file. A
        /// missing TitleStyleList is first appended to the root, and an empty list leaves it empty.
        /// </summary>
        public void SaveTitleStyle(IList<TitleStyleInfo> list)
        {
            var xml = xmlEle.XPathSelectElement("//TitleStyleList");
            if (xml == null)
            {
                xml = new XElement("TitleStyleList");
                xmlEle.Add(xml);
            }
            xml.RemoveNodes();
            foreach (var info in list)
            {
                var node = new XElement("TitleStyle");
                node.Add(new XAttribute("TitleStyleId", info.TitleStyleId.ToString()));
                node.Add(new XAttribute("TitleStyleName", info.TitleStyleName));
                // Defaults apply only to null, so an empty TypeFace, FontColor,
                // FontBackgroundColor or TextUnderline is stored as empty. Each null one gets a
                // fixed default string instead.
                if (info.TypeFace == null)
                {
                    node.Add(new XAttribute("TypeFace", "仿宋"));
                }
                else
                {
                    node.Add(new XAttribute("TypeFace", info.TypeFace));
                }
                // A FontSize of 0 is stored as 210, so a size of 0 cannot be kept.
                if (info.FontSize == 0)
                {
                    node.Add(new XAttribute("FontSize", 210));
                }
                else
                {
                    node.Add(new XAttribute("FontSize", info.FontSize));
                }
                if (info.FontColor == null)
                {
                    node.Add(new XAttribute("FontColor", "黑色"));
                }
                else
                {
                    node.Add(new XAttribute("FontColor", info.FontColor));
                }
                if (info.FontBackgroundColor == null)
                {
                    node.Add(new XAttribute("FontBackgroundColor", "无"));
                }
                else
                {
                    node.Add(new XAttribute("FontBackgroundColor", info.FontBackgroundColor));
                }
                // Style flags are written only when true, which matches reading an absent flag as
                // false.
                if (info.IsFontBold)
                {
                    node.Add(new XAttribute("IsFontBold", "true"));
                }
                if (info.IsFontItalic)
                {
                    node.Add(new XAttribute("IsFontItalic", "true"));
                }
                if (info.IsTextStrikeout)
                {
                    node.Add(new XAttribute("IsTextStrikeout", "true"));
                }
                if (info.TextUnderline == null)
                {
                    node.Add(new XAttribute("TextUnderline", "无"));
                }
                else
                {
                    node.Add(new XAttribute("TextUnderline", info.TextUnderline));
                }
                xml.Add(node);
            }
            // The file is written only after all nodes are built. If building a node throws, the
            // in-memory list stays cleared but the file is unchanged.
            xmlEle.Save(filePath);
        }
        /// <summary>
        /// Replaces every header/footer entry and saves the template-list file, creating
        /// HeaderFooterList under the root if needed. HfId and HfName are always written. Each text
        /// and position attribute is written only when not null, so an empty string is stored while
        /// a null leaves the attribute out.
        /// </summary>
        public void SaveHeaderFooter(IList<HeaderFooterInfo> list)
        {
            var xml = xmlEle.XPathSelectElement("//HeaderFooterList");
            if (xml == null)
            {
                xml = new XElement("HeaderFooterList");
                xmlEle.Add(xml);
            }
            xml.RemoveNodes();
            foreach (var info in list)
            {
                var node = new XElement("HeaderFooter");
                node.Add(new XAttribute("HfId", info.HfId.ToString()));
                node.Add(new XAttribute("HfName", info.HfName));
                if (info.HText != null)
                {
                    node.Add(new XAttribute("HText", info.HText));
                }
                if (info.FText != null)
                {
                    node.Add(new XAttribute("FText", info.FText));
                }
                if (info.HLastRowPosition != null)
                {
                    node.Add(new XAttribute("HLastRowPosition", info.HLastRowPosition));
                }
                if (info.FLastRowPosition != null)
                {
                    node.Add(new XAttribute("FLastRowPosition", info.FLastRowPosition));
                }
                xml.Add(node);
            }
            xmlEle.Save(filePath);
        }

        #endregion

        /// <summary>
        /// 递归查询子层
        /// </summary>
        /// <param name="chapters"></param>
        /// <param name="parentIdx"></param>
        /// <param name="parentNode"></param>
        private static void ShuaXinChapterChildNodes(IList<WordTemplateConfigInfo> chapters, decimal parentIdx, XElement parentNode)
        {
            //剩余的查询现有数据中是否存在章节的子节点
            var childs = chapters.Where(x => x.ParentIdx == parentIdx).ToArray();
            // Children are wrapped in a nested Chapters element only when there are any, so a leaf
            // chapter has no Chapters child. Unlike top-level chapters, each child also stores
            // ParentIdx. The recursion is depth-first and follows Idx/ParentIdx links, which must
            // form a tree: a chapter whose ParentIdx equals its own Idx, or any cycle, would
            // recurse without end.
            if (childs.Length > 0)
            {
                XElement chaps = new XElement("Chapters");
                foreach (var item in childs)
                {
                    XElement chap = new XElement("Chapter");
                    chap.Add(new XAttribute("Idx", item.Idx));
                    chap.Add(new XAttribute("ParentIdx", item.ParentIdx));
                    chap.Add(new XAttribute("Name", item.Name));
                    chap.Add(new XAttribute("BookMark", item.BookMark));
                    chap.Add(new XAttribute("DocumentUrl", item.DocumentUrl));
                    if (item.IsWordCanEdit)
                    {
                        // These flags pass the bool itself, which XAttribute writes as lowercase
                        // true, the same text the top-level writer uses.
                        chap.Add(new XAttribute("IsWordCanEdit", item.IsWordCanEdit));
                    }
                    if (item.IsBuildBookMark==true)
                    {
                        chap.Add(new XAttribute("IsBuildBookMark", item.IsBuildBookMark));
                    }
                    if (item.IsInsertCatalog == true)
                    {
                        chap.Add(new XAttribute("IsInsertCatalog", "true"));
                    }
                    if (item.IsBidChapter==true)
                    {
                        chap.Add(new XAttribute("IsBidChapter", "true"));
                    }
                    if (item.IsHtChapter == true)
                    {
                        chap.Add(new XAttribute("IsHtChapter", "true"));
                    }
                    if (item.IsSplitBuild)
                    {
                        chap.Add(new XAttribute("IsSplitBuild", "true"));
                    }
                    if (item.IsPageNumberStart)
                    {
                        chap.Add(new XAttribute("IsPageNumberStart", "true"));
                    }
                    if (!string.IsNullOrEmpty(item.SelectTitleStyleId))
                    {
                        chap.Add(new XAttribute("SelectTitleStyleId", item.SelectTitleStyleId));
                    }
                    chap.Add(new XAttribute("ContainwordFieldName", item.ContainwordFieldName ?? ""));
                    chaps.Add(chap);
                    ShuaXinChapterChildNodes(chapters, item.Idx, chap);
                }
                parentNode.Add(chaps);
            }
        }
    }
}
