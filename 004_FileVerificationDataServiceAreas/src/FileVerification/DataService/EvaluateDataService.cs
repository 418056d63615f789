/*
 * Turns evaluation definitions into model objects, reading them from an XML configuration element
 * and from a project's saved data file. Configuration lookups mostly follow one path. A
 * DefaultInfos element with a given Name gives an Id. That Id is matched against the MarkId of
 * FieldInfo elements under FieldInfos. When several FieldInfo share a MarkId, the project's number
 * list picks one through their ToLink and ToLinkValue attributes. The chosen FieldInfo's
 * XMLName.Idx child elements become items, and items with a non-blank ParentIdx are nested under
 * the item whose ShowIdx equals it. LoadTechEvaluateInfoFormDataXml instead reads FileInfo.xml and
 * replaces lists held on the BidderFileInfo it is given.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.DataService
{
    /// <summary>
    /// 评标信息数据加载
    /// </summary>
    public class EvaluateDataService : IEvaluateDataService
    {
        /// <summary>
        ///   获取评标初始表定义数据
        /// </summary>
        /// <param name="configEle">数据配置节点</param>
        public List<PrimaryEvaluateInfo> GetPrimaryEvaluateInfos(XElement configEle, IList<ProjectNumberInfo> prjInfos)
        {
            // Returned as is when no usable default id is configured, so callers get an empty list
            // rather than null.
            var primaryEvaluateInfos = new List<PrimaryEvaluateInfo>();

            //获取评标定义中的默认编号
            var defaultId = configEle.XPathSelectElements("DefaultInfos").Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.Name) == "评标定义")
                .Select(p => XmlHelper.GetXmlAttributeValue(p, XMLName.Id)).FirstOrDefault();
            // Only the first DefaultInfos named "评标定义" counts. Its Id becomes the MarkId that
            // GetPrimaryInfos uses to pick the FieldInfo.
            if (string.IsNullOrEmpty(defaultId)) { return primaryEvaluateInfos; }
            return this.GetPrimaryInfos(configEle, defaultId, prjInfos);
        }

        /// <summary>
        ///   获取商务评标初始表定义数据
        /// </summary>
        /// <param name="configEle">数据配置节点</param>
        public List<PrimaryEvaluateInfo> GetSwbPrimaryEvaluateInfos(XElement configEle, IList<ProjectNumberInfo> prjInfos)
        {
            // Works like GetPrimaryEvaluateInfos; only the DefaultInfos name ("商务评标初始定义") differs.
            var primaryEvaluateInfos = new List<PrimaryEvaluateInfo>();

            //获取商务评标初始定义中的默认编号
            var defaultId = configEle.XPathSelectElements("DefaultInfos").Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.Name) == "商务评标初始定义")
                .Select(p => XmlHelper.GetXmlAttributeValue(p, XMLName.Id)).FirstOrDefault();
            // An empty or missing Id stops here with an empty list; otherwise GetPrimaryInfos
            // builds the parent/child items.
            if (string.IsNullOrEmpty(defaultId)) { return primaryEvaluateInfos; }
            return this.GetPrimaryInfos(configEle, defaultId, prjInfos);
        }

        /// <summary>
        ///   获取技术评标审查文章数据
        /// </summary>
        /// <param name="configEle">数据配置节点</param>
        /// <returns>技术评标文章数据</returns>
        public List<TechReviewArticles> GetTechReviewArticles(XElement configEle, ThreadSafeObservableCollection<SelectInfo> selectList, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList)
        {
            var result = new List<TechReviewArticles>();
            // Unlike the primary loaders, every DefaultInfos with this name is used. Each one's
            // items are appended to the same result in document order.
            var defaultIds = configEle.XPathSelectElements("DefaultInfos")
                .Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.Name) == ConfigName.DefaultInfos_Zjynl_PsbzFlgc)
                .Select(p => XmlHelper.GetXmlAttributeValue(p, XMLName.Id)).ToList();

            foreach (var markId in defaultIds)
            {
                if (string.IsNullOrEmpty(markId)) { continue; }
                // FieldInfos is looked up again for each markId; if it is absent, every id is
                // skipped and the result stays empty.
                var dataInfos = configEle.Element("FieldInfos");
                if (dataInfos == null) { continue; }
                var defaultInfos = dataInfos.Elements("FieldInfo")
                    .Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.MarkId) == markId).ToList();

                // Stays null when no FieldInfo carries this MarkId, which makes the check below
                // skip the id.
                XElement linkXEle = null;

                //多个配置数据根据模板编码获取准确的数据
                if (defaultInfos.Count == 1)
                {
                    linkXEle = defaultInfos[0];
                }
                else if (defaultInfos.Count > 1)
                {
                    var link = projectInfoList.Where(x => x.Id == XmlHelper.GetXmlAttributeValue(defaultInfos[0], "ToLink"))
                                            .Select(x => string.IsNullOrEmpty(x.Value) ? x.DefaultValue : x.Value).FirstOrDefault();

                    linkXEle = defaultInfos.FirstOrDefault(x => XmlHelper.GetXmlAttributeValue(x, XMLName.ToLinkValue) == link);
                }
                // When no candidate's ToLinkValue matches the project value, this markId
                // contributes nothing.
                if (linkXEle == null) { continue; }
                var techReviewXElements = linkXEle.Elements(XMLName.Idx).ToList();
                if (techReviewXElements == null || techReviewXElements.Count == 0)
                {
                    continue;
                }

                // Each top-level item becomes one result entry, and its children are gathered from
                // the same element list by ParentIdx.
                foreach (var techReviewArticles in techReviewXElements)
                {
                    // An element whose ParentIdx is present and non-blank after trimming is a
                    // child and is skipped here. A child whose ParentIdx names no top-level
                    // ShowIdx therefore never appears.
                    if (techReviewArticles.Attribute(XMLName.ParentIdx) != null)
                    {
                        if (!string.IsNullOrEmpty((techReviewArticles.Attribute(XMLName.ParentIdx).Value ?? "").Trim())) { continue; }
                    }
                    var techReviewArticlesInfo = new TechReviewArticles();
                    XmlHelper.XElementConvert(techReviewArticlesInfo, techReviewArticles);

                    //子级
                    var techReviewArticlesChildList = techReviewXElements.Where(a => a.Attribute(XMLName.ParentIdx) != null && a.Attribute(XMLName.ParentIdx).Value == techReviewArticlesInfo.ShowIdx).ToList();

                    // Only one level is built. A child's own children are not attached, because
                    // this loop never looks below the children.
                    if (techReviewArticlesChildList != null)
                    {
                        var childCollection = new ThreadSafeObservableCollection<TechReviewArticles>();
                        foreach (var techReviewArticlesChild in techReviewArticlesChildList)
                        {
                            var childtechReviewArticlesInfo = new TechReviewArticles();
                            XmlHelper.XElementConvert(childtechReviewArticlesInfo, techReviewArticlesChild);

                            //子集分值项
                            if (childtechReviewArticlesInfo.Type != null)
                            {
                                // The first SelectInfo with the same Type supplies the options,
                                // and their Values are copied in OptionList order. With no match,
                                // ScoreList is left empty but not null. A child with a null Type
                                // never gets ScoreList assigned here.
                                var select = selectList.Where(v => v.Type == childtechReviewArticlesInfo.Type).FirstOrDefault();
                                childtechReviewArticlesInfo.ScoreList = new List<string>();
                                if (select != null)
                                {
                                    foreach (var item in select.OptionList)
                                    {
                                        childtechReviewArticlesInfo.ScoreList.Add(item.Value);
                                    }
                                }
                            }
                            // Builds the range text, e.g. ScoreLow "0" and ScoreHeight "5" give
                            // "0-5"; a null side concatenates as empty, giving e.g. "-5".
                            childtechReviewArticlesInfo.MaxAndMinScore = childtechReviewArticlesInfo.ScoreLow + "-" + childtechReviewArticlesInfo.ScoreHeight;
                            childCollection.Add(childtechReviewArticlesInfo);
                        }

                        techReviewArticlesInfo.Children = childCollection;
                    }
                    else
                    {
                        techReviewArticlesInfo.Children = new ThreadSafeObservableCollection<TechReviewArticles>();
                    }
                    result.Add(techReviewArticlesInfo);
                }
            }
            return result;
        }
        /// <summary>
        ///   获取商务评标审查文章数据
        /// </summary>
        /// <param name="configEle">数据配置节点</param>
        /// <returns>商务评标文章数据</returns>
        public List<TechReviewArticles> GetSwbTechReviewArticles(XElement configEle)
        {
            var result = new List<TechReviewArticles>();
            // As in GetTechReviewArticles, every DefaultInfos with this name is used. Here,
            // though, no project value is consulted to choose between FieldInfo elements.
            var defaultIds = configEle.XPathSelectElements("DefaultInfos")
                .Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.Name) == ConfigName.DefaultInfos_Zjynl_PsbzSwbgc)
                .Select(p => XmlHelper.GetXmlAttributeValue(p, XMLName.Id)).ToList();

            foreach (var markId in defaultIds)
            {
                if (string.IsNullOrEmpty(markId)) { continue; }
                var dataInfos = configEle.Element("FieldInfos");
                if (dataInfos == null) { continue; }
                // Only the first FieldInfo with the MarkId is used, even if several share it.
                var defaultInfos = dataInfos.Elements("FieldInfo")
                    .Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.MarkId) == markId).FirstOrDefault();
                if (defaultInfos == null) { continue; }

                var swbEvaluateXElements = defaultInfos.Elements(XMLName.Idx).ToList();
                // A FieldInfo with no XMLName.Idx children is itself converted into a single leaf
                // item, so the markId still yields one entry.
                if (swbEvaluateXElements == null || swbEvaluateXElements.Count == 0)
                {
                    var techReviewArticles = new TechReviewArticles();
                    XmlHelper.XElementConvert(techReviewArticles, defaultInfos);
                    techReviewArticles.IsHasChild = false;
                    techReviewArticles.Children = new ThreadSafeObservableCollection<TechReviewArticles>();
                    result.Add(techReviewArticles);
                    continue;
                }

                foreach (var swbEvaluateXElement in swbEvaluateXElements)
                {
                    // Same top-level rule as in GetTechReviewArticles: a non-blank ParentIdx marks
                    // a child that is attached below, not added directly.
                    if (swbEvaluateXElement.Attribute(XMLName.ParentIdx) != null)
                    {
                        if (!string.IsNullOrEmpty((swbEvaluateXElement.Attribute(XMLName.ParentIdx).Value ?? "").Trim())) { continue; }
                    }
                    var techReviewArticlesInfo = new TechReviewArticles();
                    XmlHelper.XElementConvert(techReviewArticlesInfo, swbEvaluateXElement);

                    //子级
                    var swbEvaluateChildList = swbEvaluateXElements.Where(a => a.Attribute(XMLName.ParentIdx) != null && a.Attribute(XMLName.ParentIdx).Value == techReviewArticlesInfo.ShowIdx).ToList();

                    if (swbEvaluateChildList != null)
                    {
                        var childCollection = new ThreadSafeObservableCollection<TechReviewArticles>();
                        // Children here are converted as they are, with no ScoreList or
                        // MaxAndMinScore, unlike the technical loader.
                        foreach (var swbEvaluateChild in swbEvaluateChildList)
                        {
                            var childtechReviewArticlesInfo = new TechReviewArticles();
                            XmlHelper.XElementConvert(childtechReviewArticlesInfo, swbEvaluateChild);
                            childCollection.Add(childtechReviewArticlesInfo);
                        }

                        techReviewArticlesInfo.Children = childCollection;
                    }
                    else
                    {
                        techReviewArticlesInfo.Children = new ThreadSafeObservableCollection<TechReviewArticles>();
                    }
                    result.Add(techReviewArticlesInfo);
                }
            }
            return result;
        }

        /// <summary>
        ///   获取经评审设置数据
        /// </summary>
        /// <param name="configEle">数据配置节点</param>
        public List<EvaluationMethodOfItemInfo> GetDefaultEvaluationMethodOfItemList(XElement configEle)
        {
            var result = new List<EvaluationMethodOfItemInfo>();

            // Read directly under the configuration element, not through DefaultInfos or
            // FieldInfo. Each EvaluateMethodInfo becomes one item in document order.
            XElement evaluationOfMenu = configEle.Element(XMLName.EvaluationMethodOfItem);
            if (evaluationOfMenu == null) { return result; }
            List<XElement> menuInfos = evaluationOfMenu.Elements(XMLName.EvaluateMethodInfo).ToList();
            if (menuInfos != null && menuInfos.Count > 0)
            {
                foreach (var menuInfo in menuInfos)
                {
                    EvaluationMethodOfItemInfo eva = ConvertEvaluationMethodOfItem(menuInfo);
                    result.Add(eva);
                }
            }
            return result;
        }

        /// <summary>
        ///   获取工程标书评标信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public void LoadTechEvaluateInfoFormDataXml(BidderFileInfo prjFileInfo)
        {
            // The project data file that BaseDataWriteService.SaveDataToXml writes under the
            // base directory. Loading throws if it is missing or malformed.
            var filePath = prjFileInfo.BaseDir + "FileInfo.xml";

            XElement rootXEle = XElement.Load(filePath);

            //1、投标人工程评标审查文章
            var evaluateinfos = rootXEle.XPathSelectElement("ReviewExpertDetailDatas");
            // XPathSelectElement with a bare name finds the first ReviewExpertDetailDatas child
            // directly under the root. If it is absent, the article lists on prjFileInfo are left
            // untouched.
            if (evaluateinfos != null)
            {
                var techReviewInfos = evaluateinfos.Elements("TechArticles");
                // The list is cleared only when at least one TechArticles element exists. If all
                // of them are empty, the list ends up empty. If there are none, the earlier
                // contents survive.
                if (techReviewInfos.Count() > 0)
                {
                    prjFileInfo.TechArticlesList.Clear();
                    foreach (var item in techReviewInfos)
                    {
                        // TechArticles elements without child elements carry no data and are
                        // skipped, not added as blank items.
                        if (!item.HasElements) { continue; }
                        var techReviewInfo = new Model.TechReviewArticles();
                        XmlHelper.XElementConvert(techReviewInfo, item);
                        // Children elements that have no sub-elements are filtered out before
                        // conversion.
                        var techReviewChildInfos = item.Elements("Children").Where(x => x.HasElements);
                        // Children are nested Children elements inside their parent element (an
                        // empty one is a null list), not siblings linked by ParentIdx as in the
                        // configuration.
                        if (techReviewChildInfos.Count() > 0)
                        {
                            var childInfos = new ThreadSafeObservableCollection<TechReviewArticles>();

                            foreach (var item2 in techReviewChildInfos)
                            {
                                var childtechReviewInfo = new Model.TechReviewArticles();
                                XmlHelper.XElementConvert(childtechReviewInfo, item2);

                                //分值项
                                if (childtechReviewInfo.Type != null)
                                {
                                    // Uses the project's own SelectList, with the same
                                    // first-match-by-Type rule as GetTechReviewArticles. A missing
                                    // match leaves an empty ScoreList.
                                    var select = prjFileInfo.SelectList.Where(v => v.Type == childtechReviewInfo.Type).FirstOrDefault();
                                    childtechReviewInfo.ScoreList = new List<string>();
                                    if (select != null)
                                    {
                                        foreach (var item3 in select.OptionList)
                                        {
                                            childtechReviewInfo.ScoreList.Add(item3.Value);
                                        }
                                    }
                                }
                                // Same range text as in GetTechReviewArticles, e.g. "0-5".
                                childtechReviewInfo.MaxAndMinScore = childtechReviewInfo.ScoreLow + "-" + childtechReviewInfo.ScoreHeight;
                                childInfos.Add(childtechReviewInfo);
                            }
                            techReviewInfo.Children = childInfos;
                        }
                        prjFileInfo.TechArticlesList.Add(techReviewInfo);
                    }

                }

                // Swb articles are converted whole; no child or score processing is done for them
                // here.
                var techReviewInfosSwb = evaluateinfos.Elements("TechArticles_Swb");

                if (techReviewInfosSwb.Count() > 0)
                {
                    // Cleared only when TechArticles_Swb elements exist, following the same
                    // keep-on-absence rule as the technical list.
                    prjFileInfo.TechArticlesListSwb.Clear();
                    foreach (var item in techReviewInfosSwb)
                    {
                        if (!item.HasElements) { continue; }
                        var techReviewInfo = new Model.TechReviewArticles();
                        XmlHelper.XElementConvert(techReviewInfo, item);
                        prjFileInfo.TechArticlesListSwb.Add(techReviewInfo);
                    }
                }
            }

            //2、评审数据定义
            var evaluateDefineInfos = rootXEle.XPathSelectElement("ReviewExpertList");
            // ReviewExpertList holds the definition rows. A missing section leaves
            // PrimaryEvaluateInfoList and SwbPrimaryEvaluateInfoList as they were.
            if (evaluateDefineInfos != null)
            {
                //评标定义中的评审条目
                var primaryEvaluate = evaluateDefineInfos.Elements("ReviewExperts");
                if (primaryEvaluate.Count() > 0)
                {
                    // Cleared only when ReviewExperts elements exist, and elements without child
                    // elements are skipped when refilling.
                    prjFileInfo.PrimaryEvaluateInfoList.Clear();
                    foreach (var item in primaryEvaluate)
                    {
                        if (!item.HasElements) { continue; }
                        var primaryInfo = new Model.PrimaryEvaluateInfo();
                        XmlHelper.XElementConvert(primaryInfo, item);
                        prjFileInfo.PrimaryEvaluateInfoList.Add(primaryInfo);
                    }
                }

                //商务评标定义中的评标条目
                var primaryEvaluateSwb = evaluateDefineInfos.Elements("ReviewExperts_Swb");

                if (primaryEvaluateSwb.Count() > 0)
                {
                    // Same clear-then-refill rule for the Swb definitions from ReviewExperts_Swb
                    // elements.
                    prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                    foreach (var item in primaryEvaluateSwb)
                    {
                        if (!item.HasElements) { continue; }
                        var primaryInfo = new Model.PrimaryEvaluateInfo();
                        XmlHelper.XElementConvert(primaryInfo, item);
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Add(primaryInfo);
                    }
                }
            }
        }

        /// <summary>
        ///  加载默认评标明细信息
        /// </summary>
        public List<PrimaryEvaluateInfo> LoadPrimaryEvaluateInfo(BidderFileInfo prjFileInfo, string markId)
        {
            // The caller supplies the MarkId directly instead of it being looked up through
            // DefaultInfos. The project's config and number list feed GetPrimaryInfos.
            return this.GetPrimaryInfos(prjFileInfo.XElementConfig, markId, prjFileInfo.ProjectInfoList);
        }

        /// <summary>
        ///  加载默认工程评标审查信息
        /// </summary>
        public List<TechReviewArticles> LoadTechEvaluateInfo(BidderFileInfo prjFileInfo, string markId)
        {
            // Passes the project's configuration and ProjectInfoList to GetTechEvaluateInfo, which
            // returns a flat list without children.
            return this.GetTechEvaluateInfo(prjFileInfo.XElementConfig, markId, prjFileInfo.ProjectInfoList);
        }

        /// <summary>
        /// 获取工程评标审查信息
        /// </summary>
        /// <param name="xElementConfig"></param>
        /// <param name="markId"></param>
        /// <returns></returns>
        public List<TechReviewArticles> GetTechEvaluateInfo(XElement xElementConfig, string markId, IList<ProjectNumberInfo> projectInfoList)
        {
            var techArticlesInfos = new List<TechReviewArticles>();
            // A missing FieldInfos, no FieldInfo with the MarkId, or no matching link each yield
            // an empty list.
            var dataInfos = xElementConfig.Element("FieldInfos");
            if (dataInfos == null) { return techArticlesInfos; }

            var defaultInfos = dataInfos.Elements("FieldInfo")
               .Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.MarkId) == markId).ToList();
            if (defaultInfos.Count == 0) { return techArticlesInfos; }
            XElement linkXEle;

            if (defaultInfos.Count == 1)
            {
                linkXEle = defaultInfos[0];
            }
            else
            {
                // With several candidates, only the project Value is compared, with no
                // DefaultValue fallback as in GetTechReviewArticles. Example: ToLink "X" and
                // project X Value "1" pick the FieldInfo whose ToLinkValue is "1".
                var link = projectInfoList.Where(x => x.Id == XmlHelper.GetXmlAttributeValue(defaultInfos[0], "ToLink"))
                                            .Select(x => x.Value).FirstOrDefault();

                linkXEle = defaultInfos.FirstOrDefault(x => XmlHelper.GetXmlAttributeValue(x, XMLName.ToLinkValue) == link);
            }

            if (linkXEle == null) { return techArticlesInfos; }
            var techArticlesInfoList = linkXEle.Elements(XMLName.Idx).ToList();
            if (techArticlesInfoList == null || techArticlesInfoList.Count == 0) { return techArticlesInfos; }
            // Every XMLName.Idx element becomes an item whatever its ParentIdx. The result is flat
            // and no Children are built.
            foreach (var item in techArticlesInfoList)
            {
                var techArticlesInfo = new Model.TechReviewArticles();
                XmlHelper.XElementConvert(techArticlesInfo, item);
                techArticlesInfos.Add(techArticlesInfo);
            }
            return techArticlesInfos;
        }

        /// <summary>
        ///  加载默认工程评标审查信息
        /// </summary>
        public List<TechReviewArticles> LoadTechEvaluateInfo(ProjectEditInfo prjFileInfo, XElement element, string markId)
        {
            // Same selection as GetTechEvaluateInfo, except the configuration comes in as an
            // argument and project values come from AllProjectNumberList.
            var techArticlesInfos = new List<TechReviewArticles>();
            var dataInfos = element.Element("FieldInfos");
            if (dataInfos == null) { return techArticlesInfos; }

            var defaultInfos = dataInfos.Elements("FieldInfo").Where(a => XmlHelper.GetXmlAttributeValue(a, XMLName.MarkId) == markId).ToList();
            if (defaultInfos.Count == 0) { return techArticlesInfos; }
            XElement linkXEle;

            if (defaultInfos.Count == 1)
            {
                linkXEle = defaultInfos[0];
            }
            else
            {
                // Compares only Value and requires an exact match with ToLinkValue; when nothing
                // matches, the method returns an empty list.
                var link = prjFileInfo.AllProjectNumberList.Where(x => x.Id == XmlHelper.GetXmlAttributeValue(defaultInfos[0], "ToLink"))
                                            .Select(x => x.Value).FirstOrDefault();

                linkXEle = defaultInfos.FirstOrDefault(x => XmlHelper.GetXmlAttributeValue(x, XMLName.ToLinkValue) == link);
            }

            if (linkXEle == null) { return techArticlesInfos; }
            var techArticlesInfoList = linkXEle.Elements(XMLName.Idx).ToList();
            if (techArticlesInfoList == null || techArticlesInfoList.Count == 0) { return techArticlesInfos; }
            // Items are converted flat, in document order, with no parent/child grouping.
            foreach (var item in techArticlesInfoList)
            {
                var techArticlesInfo = new Model.TechReviewArticles();
                XmlHelper.XElementConvert(techArticlesInfo, item);
                techArticlesInfos.Add(techArticlesInfo);
            }
            return techArticlesInfos;
        }


        /// <summary>
        ///  加载默认商务评标审查信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="markId"></param>
        /// <returns></returns>
        public List<TechReviewArticles> LoadTechSwbEvaluateInfo(BidderFileInfo prjFileInfo, string markId)
        {
            // Picks the first FieldInfo whose MarkId attribute equals markId; FieldInfo elements
            // without a MarkId attribute are passed over.
            var techArticlesInfos = new List<TechReviewArticles>();
            var dataInfos = prjFileInfo.XElementConfig.Element("FieldInfos");
            if (dataInfos == null) { return techArticlesInfos; }
            var defaultInfos = dataInfos.Elements("FieldInfo")
               .Where(a => a.Attribute(XMLName.MarkId) != null && a.Attribute(XMLName.MarkId).Value == markId).FirstOrDefault();
            if (defaultInfos == null) { return techArticlesInfos; }
            var techArticlesInfoList = defaultInfos.Elements(XMLName.Idx).ToList();
            if (techArticlesInfoList == null || techArticlesInfoList.Count == 0) { return techArticlesInfos; }
            // Every XMLName.Idx element becomes a leaf: IsHasChild is false and Children is an
            // empty collection, so no hierarchy is built even if ParentIdx is set.
            foreach (var item in techArticlesInfoList)
            {
                var techArticlesInfo = new Model.TechReviewArticles();
                XmlHelper.XElementConvert(techArticlesInfo, item);
                techArticlesInfo.IsHasChild = false;
                techArticlesInfo.Children = new ThreadSafeObservableCollection<Model.TechReviewArticles>();
                techArticlesInfos.Add(techArticlesInfo);
            }
            return techArticlesInfos;
        }

        /// <summary>
        /// 评标明细信息数据集合转换
        /// </summary>
        /// <param name="element"></param>
        private static PrimaryEvaluateInfo ConvertPrimaryEvaluateInfo(XElement element, PrimaryEvaluateInfo primaryEvaluateInfo, string operateType)
		{
            // Copies attributes onto the given object and returns that same instance. An absent
            // attribute leaves the matching property unchanged, and a null object is returned as
            // null.
            if (primaryEvaluateInfo != null)
            {
                if (element.Attribute(XMLName.Idx) != null)
                {
                    primaryEvaluateInfo.Idx = element.Attribute(XMLName.Idx).Value;
                }
                // ShowIdx always mirrors Idx after this, even when the element has no Idx
                // attribute. GetPrimaryInfos matches children against ShowIdx.
                primaryEvaluateInfo.ShowIdx = primaryEvaluateInfo.Idx;
                if (element.Attribute(XMLName.Level) != null)
                {
                    // Convert.ToInt32 throws a FormatException for a present but empty or
                    // non-numeric Level, which ends the whole load.
                    primaryEvaluateInfo.Level = Convert.ToInt32(element.Attribute(XMLName.Level).Value);
                }
                if (element.Attribute(XMLName.Content) != null)
                {
                    primaryEvaluateInfo.Content = element.Attribute(XMLName.Content).Value;
                }
                if (element.Attribute(XMLName.PSYS) != null)
                {
                    primaryEvaluateInfo.PSYS = element.Attribute(XMLName.PSYS).Value;
                }
                if (element.Attribute(XMLName.PSBZ) != null)
                {
                    primaryEvaluateInfo.PSBZ = element.Attribute(XMLName.PSBZ).Value;
                }
                if (element.Attribute(XMLName.TitleNum) != null)
                {
                    primaryEvaluateInfo.TitleNum = element.Attribute(XMLName.TitleNum).Value;
                }
                if (element.Attribute(XMLName.PsDataSource) != null)
                {
                    primaryEvaluateInfo.PsDataSource = element.Attribute(XMLName.PsDataSource).Value;
                }
                if (element.Attribute(XMLName.FileNodeNew) != null)
                {
                    primaryEvaluateInfo.FileNodeNew = element.Attribute(XMLName.FileNodeNew).Value;
                }
                if (element.Attribute(XMLName.PSFF) != null)
                {
                    primaryEvaluateInfo.PSFF = element.Attribute(XMLName.PSFF).Value;
                }
                if (element.Attribute(XMLName.IsEnabled) != null)
                {
                    // True only for exactly "1"; any other present value such as "0" or "true"
                    // gives false.
                    primaryEvaluateInfo.IsEnabled = element.Attribute(XMLName.IsEnabled).Value == "1";
                }
                // Set on every call: GetPrimaryInfos passes ConfigName.Insert for top-level items
                // and ConfigName.Open for children.
                primaryEvaluateInfo.Operate = operateType;

                if (element.Attribute(XMLName.FieldCode) != null)
                {
                    primaryEvaluateInfo.FieldCode = element.Attribute(XMLName.FieldCode).Value;
                }
                if (element.Attribute(XMLName.Name) != null)
                {
                    primaryEvaluateInfo.Name = element.Attribute(XMLName.Name).Value;
                }
            }
            return primaryEvaluateInfo;
        }

        /// <summary>
        ///  获取评标明细定义数据
        /// </summary>
        /// <param name="configEle"></param>
        /// <param name="markId"></param>
        /// <param name="prjInfos"></param>
        /// <returns></returns>
        public List<PrimaryEvaluateInfo> GetPrimaryInfos(XElement configEle, string markId, IList<ProjectNumberInfo> prjInfos)
        {
            var result = new List<PrimaryEvaluateInfo>();
            var dataInfos = configEle.Element("FieldInfos");
            if (dataInfos == null) { return result; }
            // Deferred query, enumerated again by Count, First and the fallback loop below; the
            // candidates keep document order.
            var defaultInfos = dataInfos.Elements("FieldInfo")
                .Where(a => a.Attribute(XMLName.MarkId) != null && a.Attribute(XMLName.MarkId).Value == markId);
            if (defaultInfos.Count() == 0) { return result; }
            // The first FieldInfo with the MarkId is the default and is kept unless the link check
            // below finds a better one.
            var defaultInfo = defaultInfos.First();

            // Only the first candidate's ToLink is read. If it is empty, that candidate is used
            // without consulting project values.
            var linkId = XmlHelper.GetXmlAttributeValue(defaultInfo, XMLName.ToLink);
            if (!string.IsNullOrEmpty(linkId))
            {
                // ToLinkValue may list several accepted values separated by '|'. For example,
                // "1|3" accepts a project value of "1" or "3".
                var config = XmlHelper.GetXmlAttributeValue(defaultInfo, XMLName.ToLinkValue);
                var link = prjInfos.Where(x => x.Id == linkId).Select(x => x.Value).FirstOrDefault();

                List<string> configs = new List<string>();
                if (config.Contains("|"))
                {
                    configs.AddRange(config.Split(new char[] { '|' }));
                }
                else
                {
                    configs.Add(config);
                }

                // When the default does not accept the project value, the candidates are scanned
                // in order for one that does. Example: A "1|2" and B "3" with value "3" choose B;
                // value "5" matches neither, so A is kept.
                if (!configs.Contains(link))
                {
                    foreach (var item in defaultInfos)
                    {
                        var configOld = XmlHelper.GetXmlAttributeValue(item, XMLName.ToLinkValue);
                        List<string> configsOld = new List<string>();
                        if (configOld.Contains("|"))
                        {
                            configsOld.AddRange(configOld.Split(new char[] { '|' }));
                        }
                        else
                        {
                            configsOld.Add(configOld);
                        }

                        if (configsOld.Contains(link))
                        {
                            defaultInfo = item;
                            break;
                        }
                    }
                }
            }
            if (defaultInfo == null) { return result; }
            var primaryXEleList = defaultInfo.Elements(XMLName.Idx).ToList();
            if (primaryXEleList == null || primaryXEleList.Count == 0) { return result; }
            foreach (var primaryXEle in primaryXEleList)
            {
                // Rows with a non-blank ParentIdx are children and are only attached through their
                // parent below.
                if (XmlHelper.GetXmlAttributeValue(primaryXEle, XMLName.ParentIdx).Trim().Length > 0) { continue; }
                var primaryEvaluateInfo = new PrimaryEvaluateInfo();
                ConvertPrimaryEvaluateInfo(primaryXEle, primaryEvaluateInfo, ConfigName.Insert);

                // A child must name the parent's ShowIdx in ParentIdx and have Level exactly "2".
                // Rows at other levels, or pointing at missing parents, are ignored.
                var primaryEvaluateChildList = primaryXEleList.Where(a1 => XmlHelper.GetXmlAttributeValue(a1, XMLName.ParentIdx) == primaryEvaluateInfo.ShowIdx
                    && XmlHelper.GetXmlAttributeValue(a1, XMLName.Level) == "2").ToList();
                if (primaryEvaluateChildList != null && primaryEvaluateChildList.Count > 0)
                {
                    var childCollection = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                    foreach (var childXEle in primaryEvaluateChildList)
                    {
                        var child = new PrimaryEvaluateInfo();
                        // Set before conversion; ConvertPrimaryEvaluateInfo never writes
                        // ParentIdx, so this value stays.
                        child.ParentIdx = primaryEvaluateInfo.ShowIdx;
                        ConvertPrimaryEvaluateInfo(childXEle, child, ConfigName.Open);
                        childCollection.Add(child);
                    }
                    // Parents with children start expanded; childless rows get IsHasChild and
                    // IsExpand false and an empty collection rather than null.
                    primaryEvaluateInfo.IsHasChild = true;
                    primaryEvaluateInfo.IsExpand = true;

                    primaryEvaluateInfo.Children = childCollection;
                }
                else
                {
                    primaryEvaluateInfo.IsHasChild = false;
                    primaryEvaluateInfo.IsExpand = false;
                    primaryEvaluateInfo.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                }
                result.Add(primaryEvaluateInfo);
            }
            return result;
        }

        /// <summary>
        /// 经评审设置数据集合转换
        /// </summary>
        /// <param name="element"></param>
        private static EvaluationMethodOfItemInfo ConvertEvaluationMethodOfItem(XElement element)
        {
            // Absent attributes leave their defaults. An empty Idx becomes 0, while a non-numeric
            // Idx makes Convert.ToInt32 throw a FormatException.
            EvaluationMethodOfItemInfo eva = new EvaluationMethodOfItemInfo();
            if (element.Attribute(XMLName.Id) != null)
            {
                eva.Id = element.Attribute(XMLName.Id).Value;
            }
            if (element.Attribute(XMLName.Idx) != null)
            {
                eva.Idx = (string.IsNullOrEmpty(element.Attribute(XMLName.Idx).Value) ? 0 : Convert.ToInt32(element.Attribute(XMLName.Idx).Value));
            }
            if (element.Attribute(XMLName.FieldCode) != null)
            {
                eva.FieldCode = element.Attribute(XMLName.FieldCode).Value;
            }
            if (element.Attribute(XMLName.Value) != null)
            {
                eva.Value = element.Attribute(XMLName.Value).Value;
            }
            return eva;
        }


    }
}
