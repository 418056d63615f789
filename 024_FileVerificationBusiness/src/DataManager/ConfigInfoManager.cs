/*
 * Loads, prepares and rewrites the XML configuration behind bidding template projects, with every
 * member static. PrepareFileTemplateFile unpacks a template zip into a hidden folder under the
 * application's TemplateConifg directory. CopyFilesFormTemplate then copies that folder into a
 * project's own folder, and GetConfigXml reads its config.xml so GetSelectInfo, GetProjectBaseInfo
 * and GetWordTemplateTreeData can turn it into models. UpdateTemplateConfigList later writes a
 * project's in-memory WordTemplateConfigList back into that config.xml: it syncs attributes,
 * inserts custom-added items, removes stale ones and saves. Base-info files pass through temp
 * files under Temp and are encrypted or decrypted with PasswordKey, while history and
 * reference-document calls go to a lazily resolved IConfigInfoService.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Business.DataManager
{
    /// <summary>
    /// 配置档管理-业务逻辑类
    /// </summary>
    public partial class ConfigInfoManager
    {
        /// <summary>
        /// 基本信息文件加解密密钥
        /// </summary>
        private const string PasswordKey = "YOUR_BASE_INFO_FILE_KEY";

        /// <summary>
        /// 创建配置档service接口
        /// </summary>
        protected static IConfigInfoService ConfigInfoService
        {
            // Resolves the service from DataServiceIoc only on first access and caches it, so
            // every later call from any static method reuses the same instance.
            get
            {
                if (_configInfoService == null)
                {
                    _configInfoService = DataServiceIoc.GetDataService<IConfigInfoService>();
                }

                return _configInfoService;
            }
        }

        /// <summary>
        /// Backing field shared by all static members; it stays null until ConfigInfoService is
        /// first read.
        /// </summary>
        private static IConfigInfoService _configInfoService;

        #region 项目配置

        /// <summary>
        /// 获取招标项目配置数据
        /// </summary>
        /// <returns></returns>
        public static List<ProjectIndustry> GetTenderBaseConfig()
        {
            // Passes straight through to the service, and the caller receives its result
            // unchanged.
            return ConfigInfoService.GetTenderProjectConfigInfos();
        }

        #endregion

        /// <summary>
        /// 获取配置xml
        /// </summary>
        /// <param name="configTypeName">招标配置项名称</param>
        /// <returns></returns>
        public static XElement GetConfigXml(string configTypeName)
        {
            // Reads the config.xml that PrepareFileTemplateFile unpacked for this type, so that
            // method must have run first. The path is plain concatenation onto BaseDirectory, and
            // XElement.Load throws if the folder or file is missing.
            return XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "TemplateConifg/" + configTypeName + "/config.xml");
        }

        /// <summary>
        /// 获取配置xml
        /// </summary>
        /// <param name="prjFileInfo">文件信息</param>
        /// <returns></returns>
        public static XElement GetConfigXml(BidderFileInfo prjFileInfo)
        {
            // Reads the project's own copy under BaseDir. This is the same file
            // UpdateTemplateConfigList saves to, so a reload after an update sees the written
            // changes.
            return XElement.Load(prjFileInfo.BaseDir + "/config.xml");
        }

        /// <summary>
        /// 历史文件更多信息数据
        /// </summary>
        /// <returns></returns>
        public static XElement HistoryBaseInfoData()
        {
            // Loads a fixed file under the application folder; XElement.Load throws if it does not
            // exist.
            return XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "History/HistoryBaseInfoData.xml");
        }

        /// <summary>
        /// 准备文件模板的文件
        /// </summary>
        /// <param name="configTypeName"></param>
        /// <param name="custTemplateFilePath"></param>
        /// <param name="version">版本</param>
        /// <returns></returns>
        public static string PrepareFileTemplateFile(string configTypeName, string custTemplateFilePath = "", string version = "")
        {
            // The folder is named after the config type, e.g. "A" gives BaseDirectory +
            // "TemplateConifg/A". The same path is returned, and GetConfigXml and
            // CopyFilesFormTemplate read from it.
            string confingInfoFilePath = AppDomain.CurrentDomain.BaseDirectory + "TemplateConifg/" + configTypeName;
            // The folder is emptied before unpacking so that files from a previously prepared
            // template cannot mix with the new one.
            if (Directory.Exists(confingInfoFilePath))
            {
                FileHelper.ClearDir(confingInfoFilePath);
            }

            // A caller-supplied zip takes priority over the bundled templates, and version is then
            // ignored.
            if (!string.IsNullOrEmpty(custTemplateFilePath))
            {
                ZipHelper.UnZipFiles(custTemplateFilePath, confingInfoFilePath, true);
            }
            else
            {
                string templatePath;
                // With a version, the versioned zip is tried first, e.g. type "A" and version "2"
                // looks for "A2.zip" and falls back to "A.zip" when that file is missing.
                if (!string.IsNullOrEmpty(version))
                {
                    templatePath = AppDomain.CurrentDomain.BaseDirectory + "TemplateConifg/" + configTypeName + version + ".zip";
                    if (!File.Exists(templatePath))
                    {
                        templatePath = AppDomain.CurrentDomain.BaseDirectory + "TemplateConifg/" + configTypeName + ".zip";
                    }
                }
                else
                {
                    templatePath = AppDomain.CurrentDomain.BaseDirectory + "TemplateConifg/" + configTypeName + ".zip";
                }

                // Only the bundled zip chosen above is unpacked; there is no further fallback.
                if (File.Exists(templatePath))
                {
                    ZipHelper.UnZipFiles(templatePath, confingInfoFilePath, true);
                }
                else
                {
                    // Throws after the folder may already have been cleared, so a failed call can
                    // leave an empty or missing template folder behind.
                    throw new CustomError("没在对应的模板配置文件: " + configTypeName);
                }
            }

            // Reads the folder's current attributes so that Hidden is ORed into them and the other
            // flags are kept.
            DirectoryInfo dir1 = new DirectoryInfo(confingInfoFilePath);
            // The directory path is passed to File.SetAttributes, which applies the attributes to
            // the directory itself.
            File.SetAttributes(confingInfoFilePath, dir1.Attributes | FileAttributes.Hidden);
            return confingInfoFilePath;
        }

        /// <summary>
        /// 获取文件上传条件带选择的文件列表
        /// </summary>
        /// <returns></returns>
        public static List<SelectInfo> GetSelectInfo(XElement configXml)
        {
            // Builds select definitions from the SelectList section; when that section is absent
            // the result is an empty list rather than null.
            List<SelectInfo> selectList = new List<SelectInfo>();
            XElement selecXelement = configXml.Element("SelectList");
            if (selecXelement != null)
            {
                foreach (var item in selecXelement.Elements("Select").ToList())
                {
                    SelectInfo selectInfo = new SelectInfo();
                    // Maps the Select element onto the new object through XmlHelper, which fills
                    // in the Id used by the duplicate check below.
                    XmlHelper.XElementConvert(selectInfo, item);
                    // The duplicate check looks only at selects already added, so the first Select
                    // with a given Id that has options wins.
                    if (!selectList.Any(a => a.Id == selectInfo.Id))
                    {
                        var optionItemList = item.Elements("OptionItem").ToList();
                        // A Select without OptionItem children is dropped entirely. Because it
                        // never enters selectList, a later Select with the same Id can still be
                        // added in its place.
                        if (optionItemList != null && optionItemList.Count != 0)
                        {
                            // Options go into a thread-safe observable collection so the select
                            // can be bound directly to UI lists.
                            ThreadSafeObservableCollection<OptionInfo> optionInfos = new ThreadSafeObservableCollection<OptionInfo>();
                            foreach (var op in optionItemList)
                            {
                                OptionInfo optionInfo = new OptionInfo();
                                XmlHelper.XElementConvert(optionInfo, op);
                                optionInfos.Add(optionInfo);
                            }

                            selectInfo.OptionList = optionInfos;
                            // Only selects that reached this point, with at least one option, are
                            // returned.
                            selectList.Add(selectInfo);
                        }
                    }
                }
            }

            return selectList;
        }

        /// <summary>
        /// 获取表单文件中基本信息列表
        /// </summary>
        /// <returns></returns>
        public static List<ProjectBaseInfo> GetProjectBaseInfo(XElement configXml)
        {
            // Returns an empty list when the ProjectBaseInfo section is missing, so callers never
            // get null.
            List<ProjectBaseInfo> projectBaseInfoList = new List<ProjectBaseInfo>();
            XElement hisBaseInfoEle = configXml.Element("ProjectBaseInfo");
            if (hisBaseInfoEle == null)
            {
                return projectBaseInfoList;
            }

            // Each Item becomes one ProjectBaseInfo in document order, and the list keeps
            // duplicates.
            List<XElement> itemList = hisBaseInfoEle.Elements("Item").ToList();
            if (itemList != null && itemList.Count > 0)
            {
                foreach (XElement item in itemList)
                {
                    ProjectBaseInfo baseInfo = new ProjectBaseInfo();
                    // Every attribute below is copied only when present; an absent attribute
                    // leaves the property at its default value.
                    if (item.Attribute("Id") != null)
                    {
                        baseInfo.Id = item.Attribute("Id").Value;
                    }

                    if (item.Attribute("RelationId") != null)
                    {
                        baseInfo.RelationId = item.Attribute("RelationId").Value;
                    }

                    if (item.Attribute("Name") != null)
                    {
                        baseInfo.Name = item.Attribute("Name").Value;
                    }

                    if (item.Attribute("AttributeName") != null)
                    {
                        baseInfo.AttributeName = item.Attribute("AttributeName").Value;
                    }

                    if (item.Attribute("IsMark") != null)
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any letter case and
                        // throws FormatException on other text, so one bad flag aborts the whole
                        // read.
                        baseInfo.IsMark = Convert.ToBoolean(item.Attribute("IsMark").Value);
                    }

                    if (item.Attribute("IsBreak") != null)
                    {
                        baseInfo.IsBreak = Convert.ToBoolean(item.Attribute("IsBreak").Value);
                    }

                    if (item.Attribute("AttributeType") != null)
                    {
                        baseInfo.AttributeType = item.Attribute("AttributeType").Value;
                    }

                    if (item.Attribute("IsRequired") != null)
                    {
                        baseInfo.IsRequired = Convert.ToBoolean(item.Attribute("IsRequired").Value);
                    }

                    if (item.Attribute("MaxLength") != null)
                    {
                        // Converted with the ToInt extension on the attribute text.
                        baseInfo.MaxLength = item.Attribute("MaxLength").Value.ToInt();
                    }

                    if (item.Attribute("DefaultValue") != null)
                    {
                        baseInfo.DefaultValue = item.Attribute("DefaultValue").Value;
                    }

                    if (item.Attribute("Type") != null)
                    {
                        baseInfo.Type = item.Attribute("Type").Value;
                    }

                    if (item.Attribute("InputValid") != null)
                    {
                        baseInfo.InputValid = item.Attribute("InputValid").Value;
                    }

                    if (item.Attribute("LblWidthPercent") != null)
                    {
                        baseInfo.LblWidthPercent = Convert.ToDouble(item.Attribute("LblWidthPercent").Value);
                    }

                    if (item.Attribute("IsDisabled") != null)
                    {
                        baseInfo.IsDisabled = Convert.ToBoolean(item.Attribute("IsDisabled").Value);
                    }

                    // Added even when the Item carries none of the attributes, in which case every
                    // property keeps its default.
                    projectBaseInfoList.Add(baseInfo);
                }
            }

            return projectBaseInfoList;
        }

        /// <summary>
        /// 拷贝文件从模板中
        /// </summary>
        /// <param name="projectId">项目Id</param>
        /// <param name="configTypeName">文件名</param>
        public static void CopyFilesFormTemplate(string projectId, string configTypeName)
        {
            // The source is the folder unpacked by PrepareFileTemplateFile for the same
            // configTypeName, so that method must run first.
            string resource = AppDomain.CurrentDomain.BaseDirectory + "TemplateConifg/" + configTypeName;
            string dest = AppDomain.CurrentDomain.BaseDirectory + @"Projects\" + projectId + "\\";
            // The unpacked template folder is copied into the project's own folder under
            // Projects (BidderFileInfo.BaseDir), keyed by projectId.
            FileHelper.CopyDirectory(resource, dest);
        }

        #region 历史操作文件并发处理

        /// <summary>
        /// 获取历史文件信息
        /// </summary>
        /// <returns></returns>
        public static List<KeyValueItem> GetHistoryFileInfo()
        {
            // Delegates to the service, which owns where the history list is stored.
            return ConfigInfoService.GetHistoryFileInfo();
        }
        #endregion

        #region 参考文件并发处理

        /// <summary>
        /// 获取参考文件列表
        /// </summary>
        /// <returns></returns>
        public static List<KeyValueItem> GetRefeDocList()
        {
            // Delegates to the service for the reference-document list.
            return ConfigInfoService.GetRefeDocList();
        }

        /// <summary>
        /// 添加打开文件历史
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static List<KeyValueItem> AddOpenFileHistory(string filePath)
        {
            // The service records the path and returns the resulting list, which callers can use
            // to refresh their view.
            return ConfigInfoService.AddOpenFileHistory(filePath);
        }

        /// <summary>
        /// 删除历史记录
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static List<KeyValueItem> DeleteFileHistory(string filePath)
        {
            // The service removes the path and returns the list that remains afterwards.
            return ConfigInfoService.DeleteFileHistory(filePath);
        }
        #endregion

        #region  文件信息-树形化处理

        /// <summary>
        /// 文件树形化
        /// </summary>
        /// <param name="templateList">模板文件</param>
        /// <param name="parentIdx">父级索引</param>
        /// <param name="allWordTemplate">所有已加入树的文件</param>
        /// <returns></returns>
        public static List<WordTemplateConfigInfo> GetWordTemplateTreeData(IList<WordTemplateConfigInfo> templateList,
            decimal parentIdx, ref List<WordTemplateConfigInfo> allWordTemplate)
        {
            // Builds one tree level depth-first. allWordTemplate receives the visited nodes in
            // pre-order. Example: Idx 1 (parent 0), 1.1 (parent 1) and 2 (parent 0) called with 0
            // return [1, 2], give 1 the child [1.1], leave 2 with null children, and append 1,
            // 1.1, 2.
            List<WordTemplateConfigInfo> temp = new List<WordTemplateConfigInfo>();
            // Hidden items are never visited, so their whole subtree is left out of the tree and
            // out of allWordTemplate, even when the children themselves are visible.
            foreach (var item in templateList.Where(x => x.ParentIdx == parentIdx && x.IsHide == false))
            {
                temp.Add(item);
                allWordTemplate.Add(item);
                // The child collection is created only when a visible child exists, and leaves get
                // null. Parent links must not form a cycle, such as an item whose ParentIdx equals
                // its own Idx, or this recursion never ends.
                if (templateList.Any(x => x.ParentIdx == item.Idx && x.IsHide == false))
                {
                    item.ChildrenWithTreeView = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
                    // ResetList replaces the children with the recursive result, so calling the
                    // method again rebuilds a node's children rather than adding to them.
                    item.ChildrenWithTreeView.ResetList(GetWordTemplateTreeData(
                        templateList, item.Idx, ref allWordTemplate));
                }
                else
                {
                    item.ChildrenWithTreeView = null;
                }
            }

            return temp;
        }

        /// <summary>
        /// 获取指定Idx的下一个配置文件的Idx
        /// </summary>
        /// <param name="templateList">参照列表</param>
        /// <param name="idx">获取下一个的对象Idx</param>
        /// <returns></returns>
        public static decimal GetNextTemplateConfigIdx(ThreadSafeObservableCollection<WordTemplateConfigInfo> templateList,
            decimal idx)
        {
            // The search walks forward from idx with GetDecimalNextNu for as long as some item
            // already holds the next value. It returns the first value in that chain that no item
            // holds.
            decimal nextIdx = Helper.GetDecimalNextNu(idx);
            //存在此元素
            if (templateList.Any(x => x.Idx == nextIdx))
            {
                // Each occupied value costs one more recursion level and another full scan of
                // templateList.
                return GetNextTemplateConfigIdx(templateList, nextIdx);
            }
            else
            {
                return nextIdx;
            }
        }

        #endregion

        /// <summary>
        /// 更新配置文件信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateTemplateConfigList(BidderFileInfo prjFileInfo)
        {
            // Works only on the first WordTemplateConfigRoot child whose Id is "SysBase". When
            // there is none, no node changes but the file is still saved below.
            XElement xElement = prjFileInfo.XElementConfig.Elements("WordTemplateConfigRoot")
                    .FirstOrDefault(x => XmlHelper.GetXmlAttributeValue(x, "Id") == "SysBase");
            if (xElement != null)
            {
                // Attributes are synced first, so nodes that already exist carry current values
                // before the insert and delete passes run.
                UpdateParentIdx(prjFileInfo, xElement);

                //自定义添加节点的增加
                foreach (var custAddFileConfig in
                    prjFileInfo.WordTemplateConfigList.Where(t => t.IsCusAddFile == true))
                {
                    // Idx values are matched as text inside the XPath, so the XML must hold them
                    // exactly as decimal.ToString formats them. For example, 1.0m gives "1.0",
                    // which does not match "1". A custom item counts as present only if it is a
                    // direct Item child of a first-level root whose Idx equals its ParentIdx.
                    if (xElement.XPathSelectElement($"WordTemplateConfigRoot[@Idx='{custAddFileConfig.ParentIdx}'" +
                        $"]/Item[@Idx='{custAddFileConfig.Idx}']") == null)
                    {
                        // Looks for the first-level root that stands for the custom item's parent.
                        XElement parentElement = xElement.XPathSelectElement(
                       $"WordTemplateConfigRoot[@Idx='{custAddFileConfig.ParentIdx}']");
                        //找打父节点了
                        if (parentElement != null)
                        {
                            XElement itemsElement = parentElement.Element("Items");
                            if (itemsElement != null)
                            {
                                WordTemplateConfigInfo beforeItem = null;
                                // The predecessor is the entry just before the item in
                                // WordTemplateConfigList, and it is taken only when the item's
                                // index is greater than 1.
                                int index = prjFileInfo.WordTemplateConfigList.IndexOf(custAddFileConfig);
                                if (index > 1)
                                {
                                    beforeItem = prjFileInfo.WordTemplateConfigList[index - 1];
                                }

                                XElement currItem = null;
                                bool isAfter = false;
                                //配置文件中获取这个文件的父索引的下一个一级文件的XElement
                                if (beforeItem != null)
                                {
                                    // Finds the predecessor as a direct Item of the parent root,
                                    // comparing Idx as decimals here rather than as text, so the
                                    // new element can be placed right after it.
                                    currItem = xElement
                                        .XPathSelectElements($"WordTemplateConfigRoot[@Idx='{custAddFileConfig.ParentIdx}']/Item")
                                        .Where(t => XmlHelper.GetXmlAttributeValue(t, "Idx").ToDecimal() == beforeItem.Idx)
                                        .FirstOrDefault();
                                }

                                //改动了文件位置, 上个文件是自定义文件
                                if (currItem == null)
                                {
                                    // Uses the same path as parentElement, so whenever the
                                    // predecessor search finds nothing this returns the parent
                                    // root itself and isAfter is set.
                                    currItem = xElement
                                     .XPathSelectElements($"WordTemplateConfigRoot[@Idx='{custAddFileConfig.ParentIdx}']").FirstOrDefault();
                                    if (currItem != null)
                                    {
                                        isAfter = true;
                                    }
                                }

                                //改动了文件位置, 上个文件是自定义文件
                                if (currItem == null)
                                {
                                    currItem = xElement
                                    .XPathSelectElements($"WordTemplateConfigRoot[@Idx='{custAddFileConfig.ParentIdx}']/Item")
                                    .Where(t => XmlHelper.GetXmlAttributeValue(t, "Idx").ToDecimal() > custAddFileConfig.Idx).FirstOrDefault();
                                }

                                if (currItem != null)
                                {
                                    // With isAfter, the new element goes before the first nested
                                    // WordTemplateConfigRoot of the parent, ahead of any
                                    // sub-roots. If there is none, AddAfterSelf makes it the next
                                    // sibling of the parent root; otherwise it follows the
                                    // predecessor Item.
                                    if (isAfter && currItem.XPathSelectElement("WordTemplateConfigRoot") != null)
                                    {
                                        currItem.XPathSelectElement("WordTemplateConfigRoot").AddBeforeSelf(custAddFileConfig.ToXElement());
                                    }
                                    else
                                    {
                                        currItem.AddAfterSelf(custAddFileConfig.ToXElement());
                                    }
                                }
                                else
                                {
                                    // With no anchor element at all, the item is appended at the
                                    // end of the parent's Items.
                                    itemsElement.Add(custAddFileConfig.ToXElement());
                                }
                            }
                            else
                            {

                                // A parent without an Items element gets a new one that holds just
                                // this item.
                                XElement newItemsElement = new XElement("Items");
                                newItemsElement.Add(custAddFileConfig.ToXElement());
                                parentElement.Add(newItemsElement);
                            }
                        }
                        else
                        {
                            // When the parent root is not found, the item goes under the top
                            // root's own Items, which is created if needed.
                            XElement itemsElement = xElement.Element("Items");
                            if (itemsElement != null)
                            {
                                itemsElement.Add(custAddFileConfig.ToXElement());
                            }
                            else
                            {
                                XElement newItemsElement = new XElement("Items");
                                newItemsElement.Add(custAddFileConfig.ToXElement());
                                xElement.Add(newItemsElement);
                            }
                        }
                    }
                }

                //自定义添加节点的删除
                List<XElement> ItemList = xElement.XPathSelectElements("WordTemplateConfigRoot/Item")
                    .Where(x => !prjFileInfo.WordTemplateConfigList.Any(y => y.Idx == XmlHelper.GetXmlAttributeValue(x, "Idx").ToDecimal()
                        && y.BookMark == XmlHelper.GetXmlAttributeValue(x, "BookMark") && y.Name == XmlHelper.GetXmlAttributeValue(x, "Name"))).ToList();
                // ItemList already holds each Item under a first-level root that has no list entry
                // with an equal Idx (as a decimal), BookMark and Name. The first-level roots
                // gathered here are then checked for copies of one another.
                List<XElement> wordTemplateConfigRootAttachment = xElement.XPathSelectElements("WordTemplateConfigRoot").ToList();
                foreach (var attach in wordTemplateConfigRootAttachment)
                {
                    // ItemList holds Item elements, so a root is never in it and every root is
                    // checked.
                    if (!ItemList.Contains(attach))
                    {
                        string idx = XmlHelper.GetXmlAttributeValue(attach, "Idx");
                        string bookMark = XmlHelper.GetXmlAttributeValue(attach, "BookMark");
                        string name = XmlHelper.GetXmlAttributeValue(attach, "Name");
                        // Every other root with the same Idx, BookMark and Name text is marked for
                        // removal. With two such roots A and A2, A marks A2 and A2 marks A, so
                        // both are removed.
                        var items = wordTemplateConfigRootAttachment.Where(x => x != attach && XmlHelper.GetXmlAttributeValue(x, "Idx") == idx &&
                            XmlHelper.GetXmlAttributeValue(x, "BookMark") == bookMark && XmlHelper.GetXmlAttributeValue(x, "Name") == name).ToList();
                        if (items.Count > 0)
                        {
                            ItemList.AddRange(items);
                        }
                    }
                }

                // Removal waits until all matches are collected so the XPath results are not
                // changed while they are still being read.
                foreach (var attach in ItemList)
                {
                    attach.Remove();
                }
            }

            // Saves to the same config.xml that GetConfigXml(BidderFileInfo) reads. This happens
            // even when no SysBase root was found.
            prjFileInfo.XElementConfig.Save(prjFileInfo.BaseDir + "/config.xml");
            
        }

        /// <summary>
        /// 更新节点
        /// </summary>
        private static void UpdateParentIdx(BidderFileInfo prjFileInfo, XElement xElement)
        {
            // Syncs one element with its matching list entry, then walks the direct Item children
            // of its Items. Each child is synced once in that loop and again at the start of its
            // own recursive call.
            if (xElement != null)
            {
                WordTemplateConfigInfo item = null;
                // An element matches an entry when the Idx texts are equal and either the
                // BookMarks are equal or the entry is custom-added with equal ParentIdx text. If
                // several entries match, LastOrDefault takes the last one.
                item = prjFileInfo.WordTemplateConfigList.Where(x => xElement.Attribute("Idx") != null
                    && x.Idx.ToString() == xElement.Attribute("Idx").Value
                    && ((xElement.Attribute("BookMark") != null && xElement.Attribute("BookMark").Value == x.BookMark)
                        || (x.IsCusAddFile == true && xElement.Attribute("ParentIdx") != null
                            && x.ParentIdx.ToString() == xElement.Attribute("ParentIdx").Value))).LastOrDefault();
                // Whenever the element's Name is "报价函", the entry is looked up again by BookMark
                // and Name alone, and that result replaces any earlier match, even with null.
                if (item == null && XmlHelper.GetXmlAttributeValue(xElement, "Name") == "报价函" || XmlHelper.GetXmlAttributeValue(xElement, "Name") == "报价函")
                {
                    item = prjFileInfo.WordTemplateConfigList.Where(x => XmlHelper.GetXmlAttributeValue(xElement, "BookMark") == x.BookMark
                        && XmlHelper.GetXmlAttributeValue(xElement, "Name") == x.Name).FirstOrDefault();
                }

                if (item != null)
                {
                    //更新书签 与 自动添加的节点名称
                    if (item.IsCusAddFile == true)
                    {
                        // For custom-added entries the list is the source of BookMark and Name, so
                        // renames made in the list reach the XML. The element must already have
                        // both attributes.
                        xElement.Attribute("BookMark").Value = item.BookMark;
                        xElement.Attribute("Name").Value = item.Name;
                    }

                    // DocumentUrl is always overwritten and must already exist on every matched
                    // element. XAttribute.Value does not accept null, so the entry's DocumentUrl
                    // must be set.
                    xElement.Attribute("DocumentUrl").Value = item.DocumentUrl;
                    if (xElement.Attribute("IsImported") != null)
                    {
                        // An existing flag is rewritten as lowercase "true" or "false", with null
                        // treated as false. An absent flag is added only when true, so false
                        // values add nothing to the file.
                        xElement.Attribute("IsImported").Value = item.IsImported.GetValueOrDefault().ToString().ToLower();
                    }
                    else if (item.IsImported == true)
                    {
                        xElement.Add(new XAttribute("IsImported", "true"));
                    }

                    if (xElement.Attribute("IsImportBillFxzbed") != null)
                    {
                        xElement.Attribute("IsImportBillFxzbed").Value = item.IsImportBillFxzbed.GetValueOrDefault().ToString().ToLower();
                    }
                    else if (item.IsImportBillFxzbed == true)
                    {
                        xElement.Add(new XAttribute("IsImportBillFxzbed", "true"));
                    }

                    if (xElement.Attribute("IsImportBillZGXJed") != null)
                    {
                        xElement.Attribute("IsImportBillZGXJed").Value = item.IsImportBillZGXJed.GetValueOrDefault().ToString().ToLower();
                    }
                    else if (item.IsImportBillZGXJed == true)
                    {
                        xElement.Add(new XAttribute("IsImportBillZGXJed", "true"));
                    }

                    if (xElement.Attribute("IsHide") != null)
                    {
                        xElement.Attribute("IsHide").Value = item.IsHide.ToString().ToLower();
                    }
                    else if (item.IsHide == true)
                    {
                        xElement.Add(new XAttribute("IsHide", "true"));
                    }

                    if (xElement.Attribute("IsCusAddFile") != null)
                    {
                        xElement.Attribute("IsCusAddFile").Value = item.IsCusAddFile.GetValueOrDefault().ToString().ToLower();
                    }
                    else if (item.IsCusAddFile == true)
                    {
                        xElement.Add(new XAttribute("IsCusAddFile", "true"));
                    }

                    // EmptyDocumentUrl follows the same rule: it is rewritten if present, and
                    // added only when the list holds a non-empty value.
                    if (xElement.Attribute("EmptyDocumentUrl") != null)
                    {
                        xElement.Attribute("EmptyDocumentUrl").Value = item.EmptyDocumentUrl;
                    }
                    else if (!string.IsNullOrEmpty(item.EmptyDocumentUrl))
                    {
                        xElement.Add(new XAttribute("EmptyDocumentUrl", item.EmptyDocumentUrl));
                    }

                    if (xElement.Attribute("IsAttachment") != null)
                    {
                        xElement.Attribute("IsAttachment").Value = item.IsAttachment.GetValueOrDefault().ToString().ToLower();
                    }
                    else if (item.IsAttachment == true)
                    {
                        xElement.Add(new XAttribute("IsAttachment", "true"));
                    }

                    if (xElement.Attribute("IsCanImport") != null)
                    {
                        xElement.Attribute("IsCanImport").Value = item.IsCanImport.GetValueOrDefault().ToString().ToLower();
                    }
                    else if (item.IsCanImport == true)
                    {
                        xElement.Add(new XAttribute("IsCanImport", "true"));
                    }

                    // IsWordCanEdit is added or set to "true" when the entry is true. Otherwise
                    // only an existing "true" is turned into "false", and an absent attribute
                    // stays absent.
                    if (item.IsWordCanEdit == true)
                    {
                        if (xElement.Attribute("IsWordCanEdit") == null)
                        {
                            xElement.Add(new XAttribute("IsWordCanEdit", "true"));
                        }
                        else
                        {
                            if (XmlHelper.GetXmlAttributeValue(xElement, "IsWordCanEdit") != "true")
                            {
                                xElement.Attribute("IsWordCanEdit").Value = "true";
                            }
                        }
                    }
                    else
                    {
                        if (XmlHelper.GetXmlAttributeValue(xElement, "IsWordCanEdit") == "true")
                        {
                            xElement.Attribute("IsWordCanEdit").Value = "false";
                        }
                    }

                    // Written only when the list value is non-empty, so an empty value leaves any
                    // existing attribute as it is instead of clearing it.
                    if (!string.IsNullOrEmpty(item.ContainwordFieldName))
                    {
                        if (xElement.Attribute("ContainwordFieldName") == null)
                        {
                            xElement.Add(new XAttribute("ContainwordFieldName", item.ContainwordFieldName));
                        }
                        else
                        {
                            xElement.Attribute("ContainwordFieldName").Value = item.ContainwordFieldName;
                        }
                    }

                    // Same rule: a non-empty value is added or overwritten, and an empty one
                    // changes nothing.
                    if (!string.IsNullOrEmpty(item.ContainEditTables))
                    {
                        if (xElement.Attribute("ContainEditTables") == null)
                        {
                            xElement.Add(new XAttribute("ContainEditTables", item.ContainEditTables));
                        }
                        else
                        {
                            xElement.Attribute("ContainEditTables").Value = item.ContainEditTables;
                        }
                    }
                    
                    // Same handling as IsWordCanEdit: true adds or sets "true", and otherwise only
                    // an existing "true" becomes "false".
                    if (item.IsSplitBuild == true)
                    {
                        if (xElement.Attribute("IsSplitBuild") == null)
                        {
                            xElement.Add(new XAttribute("IsSplitBuild", "true"));
                        }
                        else
                        {
                            if (XmlHelper.GetXmlAttributeValue(xElement, "IsSplitBuild") != "true")
                            {
                                xElement.Attribute("IsSplitBuild").Value = "true";
                            }
                        }
                    }
                    else
                    {
                        if (XmlHelper.GetXmlAttributeValue(xElement, "IsSplitBuild") == "true")
                        {
                            xElement.Attribute("IsSplitBuild").Value = "false";
                        }
                    }
                }


                // Children sit under an Items element, and Item elements directly under the
                // current element are not visited here.
                if (xElement.Element("Items") != null)
                {
                    List<XElement> subItem = xElement.Element("Items").Elements("Item").ToList();
                    if (subItem != null && subItem.Count > 0)
                    {
                        foreach (var x in subItem)
                        {
                            // The same match rule as for the current element, without the
                            // Name-based fallback.
                            item = prjFileInfo.WordTemplateConfigList.Where(t => x.Attribute("Idx") != null
                                && t.Idx.ToString() == x.Attribute("Idx").Value
                                && ((x.Attribute("BookMark") != null && x.Attribute("BookMark").Value == t.BookMark)
                                    || (t.IsCusAddFile == true && x.Attribute("ParentIdx") != null
                                        && t.ParentIdx.ToString() == x.Attribute("ParentIdx").Value))).LastOrDefault();
                            if (item != null)
                            {
                                //更新书签 与 自动添加的节点名称
                                if (item.IsCusAddFile == true)
                                {
                                    x.Attribute("BookMark").Value = item.BookMark;
                                    x.Attribute("Name").Value = item.Name;
                                }

                                // Same preconditions as above: DocumentUrl must exist on the child
                                // and the entry's value must not be null.
                                x.Attribute("DocumentUrl").Value = item.DocumentUrl;
                                if (x.Attribute("IsImported") != null)
                                {
                                    x.Attribute("IsImported").Value = item.IsImported.GetValueOrDefault().ToString().ToLower();
                                }
                                else if (item.IsImported == true)
                                {
                                    x.Add(new XAttribute("IsImported", "true"));
                                }

                                if (x.Attribute("IsImportBillFxzbed") != null)
                                {
                                    x.Attribute("IsImportBillFxzbed").Value = item.IsImportBillFxzbed.GetValueOrDefault().ToString().ToLower();
                                }
                                else if (item.IsImportBillFxzbed == true)
                                {
                                    x.Add(new XAttribute("IsImportBillFxzbed", "true"));
                                }

                                if (x.Attribute("IsImportBillZGXJed") != null)
                                {
                                    x.Attribute("IsImportBillZGXJed").Value = item.IsImportBillZGXJed.GetValueOrDefault().ToString().ToLower();
                                }
                                else if (item.IsImportBillZGXJed == true)
                                {
                                    x.Add(new XAttribute("IsImportBillZGXJed", "true"));
                                }

                                if (x.Attribute("IsHide") != null)
                                {
                                    x.Attribute("IsHide").Value = item.IsHide.ToString().ToLower();
                                }
                                else if (item.IsHide == true)
                                {
                                    x.Add(new XAttribute("IsHide", "true"));
                                }

                                if (x.Attribute("IsCusAddFile") != null)
                                {
                                    x.Attribute("IsCusAddFile").Value = item.IsCusAddFile.GetValueOrDefault().ToString().ToLower();
                                }
                                else if (item.IsCusAddFile == true)
                                {
                                    x.Add(new XAttribute("IsCusAddFile", "true"));
                                }

                                if (x.Attribute("EmptyDocumentUrl") != null)
                                {
                                    x.Attribute("EmptyDocumentUrl").Value = item.EmptyDocumentUrl;
                                }
                                else if (!string.IsNullOrEmpty(item.EmptyDocumentUrl))
                                {
                                    x.Add(new XAttribute("EmptyDocumentUrl", item.EmptyDocumentUrl));
                                }

                                if (x.Attribute("IsAttachment") != null)
                                {
                                    x.Attribute("IsAttachment").Value = item.IsAttachment.GetValueOrDefault().ToString().ToLower();
                                }
                                else if (item.IsAttachment == true)
                                {
                                    x.Add(new XAttribute("IsAttachment", "true"));
                                }

                                if (x.Attribute("IsCanImport") != null)
                                {
                                    x.Attribute("IsCanImport").Value = item.IsCanImport.GetValueOrDefault().ToString().ToLower();
                                }
                                else if (item.IsCanImport == true)
                                {
                                    x.Add(new XAttribute("IsCanImport", "true"));
                                }

                                if (item.IsWordCanEdit == true)
                                {
                                    if (x.Attribute("IsWordCanEdit") == null)
                                    {
                                        x.Add(new XAttribute("IsWordCanEdit", "true"));
                                    }
                                    else
                                    {
                                        if (XmlHelper.GetXmlAttributeValue(x, "IsWordCanEdit") != "true")
                                        {
                                            x.Attribute("IsWordCanEdit").Value = "true";
                                        }
                                    }
                                }
                                else
                                {
                                    if (XmlHelper.GetXmlAttributeValue(x, "IsWordCanEdit") == "true")
                                    {
                                        x.Attribute("IsWordCanEdit").Value = "false";
                                    }
                                }

                                if (!string.IsNullOrEmpty(item.ContainwordFieldName))
                                {
                                    if (x.Attribute("ContainwordFieldName") == null)
                                    {
                                        x.Add(new XAttribute("ContainwordFieldName", item.ContainwordFieldName));
                                    }
                                    else
                                    {
                                        x.Attribute("ContainwordFieldName").Value = item.ContainwordFieldName;
                                    }
                                }

                                if (!string.IsNullOrEmpty(item.ContainEditTables))
                                {
                                    if (x.Attribute("ContainEditTables") == null)
                                    {
                                        x.Add(new XAttribute("ContainEditTables", item.ContainEditTables));
                                    }
                                    else
                                    {
                                        x.Attribute("ContainEditTables").Value = item.ContainEditTables;
                                    }
                                }

                                if (item.IsSplitBuild == true)
                                {
                                    if (x.Attribute("IsSplitBuild") == null)
                                    {
                                        x.Add(new XAttribute("IsSplitBuild", "true"));
                                    }
                                    else
                                    {
                                        if (XmlHelper.GetXmlAttributeValue(x, "IsSplitBuild") != "true")
                                        {
                                            x.Attribute("IsSplitBuild").Value = "true";
                                        }
                                    }
                                }
                                else
                                {
                                    if (XmlHelper.GetXmlAttributeValue(x, "IsSplitBuild") == "true")
                                    {
                                        x.Attribute("IsSplitBuild").Value = "false";
                                    }
                                }

                            }

                            // Recursing makes the update follow the XML nesting to any depth,
                            // syncing grandchildren under each child's Items.
                            UpdateParentIdx(prjFileInfo, x);
                        }
                    }
                }
            }
        }

        #region 基本信息导入导出处理

        /// <summary>
        /// 获取基本信息模板
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="projectTypeName"></param>
        /// <param name="baseInfoType"></param>
        /// <param name="baseInfoData"></param>
        /// <param name="itemList"></param>
        /// <returns></returns>
        public static XElement GetBaseInfoConfigData(string xmlPath, string projectTypeName,
            string baseInfoType, out XElement baseInfoData, out IEnumerable<XElement> itemList)
        {
            // Both out values are cleared first, so they are null on any path where no match is
            // found.
            baseInfoData = null;
            itemList = null;
            // XElement.Load throws when xmlPath does not exist, so a missing file surfaces as an
            // exception rather than a null result.
            XElement ele = XElement.Load(xmlPath);
            if (ele != null)
            {
                // The project type name is parsed into TemplateFileType. MANUAL_DOC maps to
                // SysPreDefine.TemplateConfigTypeId, and any other value maps to its numeric
                // value, e.g. an enum value of 3 gives "3".
                TemplateFileType templateData = EnumHelper.ParseEnum<TemplateFileType>(projectTypeName);
                string typeId = templateData == TemplateFileType.MANUAL_DOC ?
                    SysPreDefine.TemplateConfigTypeId : ((int)templateData).ToString();
                XElement typeElement = null;
                //通过科目类型定位到 项目配置
                foreach (var itemType in ele.Elements("Item"))
                {
                    // A Type attribute may list several ids: "1,3,5" matches typeId "3" by exact
                    // comparison after the split. A single value must equal typeId exactly, and
                    // the first matching Item wins.
                    string dataType = itemType.Attribute("Type") != null ? itemType.Attribute("Type").Value : "";
                    if (!string.IsNullOrEmpty(dataType) && dataType.Contains(","))
                    {
                        bool isContain = dataType.Split(',').Contains(typeId);
                        if (isContain)
                        {
                            typeElement = itemType;
                            break;
                        }
                    }
                    else if (typeId == dataType)
                    {
                        typeElement = itemType;
                        break;
                    }
                }

                // The fallback uses a substring test on the Type text rather than a split, so any
                // Item whose Type contains the id's characters qualifies, and the first one is
                // taken.
                if (typeElement == null)
                {
                    //默认手工录入
                    typeElement = ele.Elements("Item").FirstOrDefault(x => XmlHelper.GetXmlAttributeValue(x, "Type").Contains(SysPreDefine.TemplateConfigTypeId));
                }

                if (typeElement != null)
                {
                    //获取基本信息类型列表
                    baseInfoData = typeElement.Elements("ItemData").Where(t => t.Attribute("Type") != null && t.Attribute("Type").Value == baseInfoType).FirstOrDefault();
                    if (baseInfoData != null)
                    {
                        //获取信息选项
                        itemList = baseInfoData.Elements("Item").ToList();
                    }
                }
            }

            // Returns the whole loaded document. baseInfoData and itemList refer to nodes inside
            // it, so edits to them show when the returned element is saved.
            return ele;
        }

        /// <summary>
        /// 获取自动保存文件夹目录
        /// </summary>
        /// <param name="dirPath">文件夹目录</param>
        /// <param name="prjName">项目名称</param>
        /// <returns></returns>
        public static string GetAutoSavePath(string dirPath, string prjName)
        {
            // The project name is made valid for the file system and appended with no separator,
            // so dirPath must end with one. For example, "D:\Save\" and "P1" give "D:\Save\P1".
            prjName = FileHelper.ToValidFileName(prjName);
            dirPath += prjName;
            // Directory.CreateDirectory also creates any missing parent folders, and the path is
            // returned whether it was new or already existed.
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            return dirPath;
        }

        /// <summary>
        /// 导入基本信息
        /// </summary>
        /// <param name="importFileName">导入路径</param>
        /// <param name="baseInfoConfigXmlPath">基本信息文件路径</param>
        /// <param name="errorMsg">错误信息出处</param>
        /// <returns></returns>
        public static bool ImportBaseInfo(string importFileName, string baseInfoConfigXmlPath, ref string errorMsg)
        {
            // errorMsg is reset so a true result always comes with an empty message.
            errorMsg = string.Empty;
            string srcFile;
            // Plain XML is used as is; anything else is decrypted into a GUID-named file under
            // Temp with PasswordKey.
            if (XmlHelper.IsXmlFile(importFileName))
            {
                srcFile = importFileName;
            }
            else
            {
                srcFile = AppDomain.CurrentDomain.BaseDirectory + "Temp/" + Guid.NewGuid().ToString() + ".xml";
                int res = FileEncryptTool.DecryptFile(importFileName, srcFile, PasswordKey, true);
                // The code treats only -404 as a failed decryption; any other result goes on to
                // the import.
                if (res == -404)
                {
                    
                    // The partial output is deleted so a failed decryption leaves no temp file
                    // behind.
                    if (File.Exists(srcFile))
                    {
                        File.Delete(srcFile);
                    }
                    errorMsg = "解密文件失败,请查看本地是否修改加密解密算法";
                    return false;
                }
            }

            // When no base-info file exists yet, the imported data becomes it by copying. In that
            // branch the decrypted temp file stays in Temp.
            if (!File.Exists(baseInfoConfigXmlPath))
            {
                FileHelper.FileCopy(srcFile, baseInfoConfigXmlPath);
            }
            else
            {
                // With an existing file, the service merges the imported data into it instead of
                // replacing it.
                ConfigInfoService.ImportBaseInfoConfigData(srcFile, baseInfoConfigXmlPath);
                // When the import was plain XML, srcFile is the user's own import file, so that
                // file is deleted here too.
                if (File.Exists(srcFile))
                {
                    File.Delete(srcFile);
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// 导入基本信息文件
        /// </summary>
        /// <param name="xmlPathOfImport">导入文件路径</param>
        /// <param name="xmlPathOfDest">目标文件路径</param>
        public static void ImportBaseInfoConfigData(string xmlPathOfImport, string xmlPathOfDest)
        {
            // Merges without decryption, so xmlPathOfImport must already be plain XML.
            ConfigInfoService.ImportBaseInfoConfigData(xmlPathOfImport, xmlPathOfDest);
        }

        /// <summary>
        ///  导出基本信息
        /// </summary>
        /// <param name="saveFileName">基本信息保存路径</param>
        /// <param name="baseInfoConfigXmlPath">基本信息文件路径</param>
        /// <param name="errorMsg">错误信息出处</param>
        /// <returns></returns>
        public static bool ExportBaseInfo(string saveFileName, string baseInfoConfigXmlPath, ref string errorMsg)
        {
            // errorMsg is reset so a true result always comes with an empty message.
            errorMsg = string.Empty;
            // Each export gets its own GUID-named temp file, so concurrent exports do not
            // overwrite each other's temp files.
            string tempFile = AppDomain.CurrentDomain.BaseDirectory + "Temp/" + Guid.NewGuid().ToString() + ".xml";
            if (File.Exists(baseInfoConfigXmlPath))
            {
                // Loading the file first means a file that is not well-formed XML throws here,
                // before anything is encrypted.
                var xmlDoc = XElement.Load(baseInfoConfigXmlPath);
                if (xmlDoc != null)
                {
                    // The plain XML is written to the temp file because the encryption call works
                    // file to file.
                    xmlDoc.Save(tempFile);
                    // The encrypted result goes straight to saveFileName, and ImportBaseInfo reads
                    // it back with the same PasswordKey.
                    int res = FileEncryptTool.EncryptFile(tempFile, saveFileName, PasswordKey, true);
                    // The temp copy is deleted before the result is checked, so plain data is not
                    // left in Temp on success or failure.
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }

                    // The code treats only -404 as a failed encryption.
                    if (res == -404)
                    {
                        errorMsg = "加密文件失败,请查看本地是否修改加密解密算法";
                        return false;
                    }

                    return true;
                }

                errorMsg = "不存在对应的基本信息，请重新检查";
                return false;
            }
            else
            {
                // A missing base-info file is reported through errorMsg rather than by throwing.
                errorMsg = "不存在对应的基本信息，请重新检查";
                return false;
            }
        }

        #endregion

    }
}
