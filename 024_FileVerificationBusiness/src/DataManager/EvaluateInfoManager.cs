/*
 * Static helpers that load evaluation-form data for a bidder file from the evaluate data service
 * and reshape it for display. The Load methods resolve IEvaluateDataService through DataServiceIoc
 * and fetch primary or technical articles. Each returned item is copied into a new model instance,
 * and that copy is appended to a collection on BidderFileInfo, which is created if it is null. The
 * Get and ReLoad methods pass their arguments straight to the service, and the ReLoad ones wrap
 * the result in a fresh ThreadSafeObservableCollection. DetailEvaluateSpecial then applies project
 * values to already-loaded technical articles, hiding linked children and filling name templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.DataService;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.Business.DataManager
{
    /// <summary>
    /// Holds no state; every member is static, and every data-reading member resolves the service
    /// again on each call.
    /// </summary>
    public class EvaluateInfoManager
    {
        /// <summary>
        /// 初始化文件预览时的技术评估表单数据
        /// </summary>
        public static void LoadTechEvaluateInfoFormDataXml(BidderFileInfo prjFileInfo)
        {
            // The service fills prjFileInfo itself; nothing is returned or copied here.
            IEvaluateDataService dataService = DataServiceIoc.GetDataService<IEvaluateDataService>();
            dataService.LoadTechEvaluateInfoFormDataXml(prjFileInfo);
        }

        /// <summary>  
        /// 初始化本地--初始文件预览时的初审评估表单数据
        /// </summary>    
        /// <param name="prjFileInfo">文件用相关信息</param>
        public static void LoadPrimaryEvaluateInfo(BidderFileInfo prjFileInfo, string markId)
        {
            List<PrimaryEvaluateInfo> listInfo = DataServiceIoc.GetDataService<IEvaluateDataService>().LoadPrimaryEvaluateInfo(prjFileInfo, markId);
            // Existing entries are kept, so a second call appends the service's items again rather
            // than replacing the list.
            if (prjFileInfo.PrimaryEvaluateInfoList == null)
            {
                prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            }
            foreach (PrimaryEvaluateInfo primaryInfo in listInfo)
            {
                // The list receives new instances populated by CopyFormModel, not the objects the
                // service returned.
                PrimaryEvaluateInfo primaryInfoModel = new PrimaryEvaluateInfo();
                primaryInfoModel.CopyFormModel(primaryInfo);
                prjFileInfo.PrimaryEvaluateInfoList.Add(primaryInfoModel);
            }
        }

        /// <summary>
        /// Passes the configuration element, markId and project number infos through to the service
        /// and returns its list unchanged.
        /// </summary>
        public static IList<PrimaryEvaluateInfo> GetPrimaryEvaluateInfo(XElement xElementConfig, string markId, IList<ProjectNumberInfo> prjInfos)
        {
            return DataServiceIoc.GetDataService<IEvaluateDataService>().GetPrimaryInfos(xElementConfig, markId, prjInfos);
        }

        /// <summary>  
        /// 初始化神武板--初始文件预览时的初审评估表单数据
        /// </summary>    
        /// <param name="prjFileInfo">文件用相关信息</param>
        public static void LoadPrimarySwbEvaluateInfo(BidderFileInfo prjFileInfo, string markId)
        {
            // Same service call as LoadPrimaryEvaluateInfo; only the target collection differs
            // (SwbPrimaryEvaluateInfoList), and items are appended in the same way.
            List<PrimaryEvaluateInfo> listInfo = DataServiceIoc.GetDataService<IEvaluateDataService>().LoadPrimaryEvaluateInfo(prjFileInfo, markId);
            if (prjFileInfo.SwbPrimaryEvaluateInfoList == null)
            {
                prjFileInfo.SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            }
            foreach (PrimaryEvaluateInfo primaryInfo in listInfo)
            {
                PrimaryEvaluateInfo primaryInfoModel = new PrimaryEvaluateInfo();
                primaryInfoModel.CopyFormModel(primaryInfo);
                prjFileInfo.SwbPrimaryEvaluateInfoList.Add(primaryInfoModel);
            }
        }
        /// <summary>  
        /// 初始化文件--初始文件预览时的技术表单数据
        /// </summary>    
        /// <param name="prjFileInfo">文件用相关信息</param>
        public static void LoadTechEvaluateInfo(BidderFileInfo prjFileInfo, string markId)
        {
            // Technical articles follow the same pattern: fetch by markId, create TechArticlesList
            // if null, then append copies.
            List<TechReviewArticles> listInfo = DataServiceIoc.GetDataService<IEvaluateDataService>().LoadTechEvaluateInfo(prjFileInfo, markId);
            if (prjFileInfo.TechArticlesList == null)
            {
                prjFileInfo.TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
            }
            foreach (TechReviewArticles techInfo in listInfo)
            {
                TechReviewArticles techTemp = new TechReviewArticles();
                techTemp.CopyFormModel(techInfo);
                prjFileInfo.TechArticlesList.Add(techTemp);
            }
        }

        public static IList<TechReviewArticles> GetTechEvaluateInfo(XElement xElementConfig, string markId, IList<ProjectNumberInfo> prjInfos)
        {
            return DataServiceIoc.GetDataService<IEvaluateDataService>().GetTechEvaluateInfo(xElementConfig, markId, prjInfos);
        }

        /// <summary>
        /// 重新加载技术评估表
        /// </summary>
        public static ThreadSafeObservableCollection<TechReviewArticles> ReLoadTechEvaluateInfo(ThreadSafeObservableCollection<SelectInfo> selectList, XElement element, ThreadSafeObservableCollection<ProjectNumberInfo> infoList)
        {
            // Builds a new collection around the service result, so the caller gets a fresh
            // instance rather than an updated existing one.
            return (new ThreadSafeObservableCollection<TechReviewArticles>((DataServiceIoc.GetDataService<IEvaluateDataService>().GetTechReviewArticles(element, selectList, infoList))));
        }

        /// <summary>
        /// 重新加载初审表
        /// </summary>
        public static ThreadSafeObservableCollection<PrimaryEvaluateInfo> ReLoadPrimaryEvaluateInfo(XElement element, ThreadSafeObservableCollection<ProjectNumberInfo> infoList)
        {
            return (new ThreadSafeObservableCollection<PrimaryEvaluateInfo>(DataServiceIoc.GetDataService<IEvaluateDataService>().GetPrimaryEvaluateInfos(element, infoList)));
        }

        /// <summary>  
        /// 初始化神武文件--初始文件预览时的技术表单数据
        /// </summary>    
        /// <param name="prjFileInfo">文件用相关信息</param>
        public static void LoadTechSwbEvaluateInfo(BidderFileInfo prjFileInfo, string markId)
        {
            var service = DataServiceIoc.GetDataService<IEvaluateDataService>();
            // When the service returns null or no items, the articles are built from the file's
            // XElementConfig instead.
            var source = service.LoadTechSwbEvaluateInfo(prjFileInfo, markId);
            if (source == null || source.Count == 0)
            {
                source = service.GetSwbTechReviewArticles(prjFileInfo.XElementConfig);
            }
            if (prjFileInfo.TechArticlesListSwb == null)
            {
                prjFileInfo.TechArticlesListSwb = new ThreadSafeObservableCollection<TechReviewArticles>();
            }
            foreach (TechReviewArticles techInfo in source)
            {
                TechReviewArticles techTemp = new TechReviewArticles();
                techTemp.CopyFormModel(techInfo);
                prjFileInfo.TechArticlesListSwb.Add(techTemp);
            }
        }

        /// <summary>
        /// 特殊联动
        /// </summary>
        public static void DetailEvaluateSpecial(ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList, ThreadSafeObservableCollection<TechReviewArticles> techReviewArticlesList)
        {
            // Does nothing unless both lists are non-null and non-empty.
            if (projectInfoList != null && projectInfoList.Count > 0 && techReviewArticlesList != null && techReviewArticlesList.Count > 0)
            {
                foreach (TechReviewArticles itemChildren in techReviewArticlesList)
                {
                    // Only the Children of each top-level article are examined or changed; the
                    // top-level articles themselves are left as they are.
                    if (itemChildren.Children != null)
                    {
                        // Visibility links need both a LinkID (a project info Id) and a LinkValue.
                        List<TechReviewArticles> listlinkChildren = itemChildren.Children.Where(b => !string.IsNullOrEmpty(b.LinkID) && !string.IsNullOrEmpty(b.LinkValue)).ToList<TechReviewArticles>();
                        if (listlinkChildren != null && listlinkChildren.Count > 0)//查节点控制节点
                        {
                            foreach (TechReviewArticles item in listlinkChildren)
                            {
                                ProjectNumberInfo projeInfo = projectInfoList.FirstOrDefault(a => a.Id == item.LinkID);
                                // LinkValue is a '|'-separated list of accepted values, compared
                                // by exact string match. For example, LinkValue "A|B" with project
                                // value "B" shows the child. A value of "C", or no project info
                                // whose Id equals LinkID, hides it.
                                if (projeInfo != null && item.LinkValue.Split(new char[] { '|' }).Contains(projeInfo.Value))
                                {
                                    item.IsHide = false;
                                }
                                else
                                {
                                    item.IsHide = true;
                                }
                            }
                        }

                        // Children with UpdateLinkID get their Name rebuilt from project values.
                        List<TechReviewArticles> listUpdateChild = itemChildren.Children.Where(b => !string.IsNullOrEmpty(b.UpdateLinkID)).ToList<TechReviewArticles>();
                        if (listUpdateChild != null && listUpdateChild.Count > 0)
                        {
                            foreach (TechReviewArticles itemChildUpdate in listUpdateChild)
                            {
                                // The first pass saves the current Name as the template. Later
                                // calls then format from that template rather than from an
                                // already-filled name, so repeated calls reflect changed values.
                                if (string.IsNullOrEmpty(itemChildUpdate.OriginalName))
                                {
                                    itemChildUpdate.OriginalName = itemChildUpdate.Name;
                                }
                                string argsFiledLink = itemChildUpdate.UpdateLinkID;
                                if (!string.IsNullOrEmpty(argsFiledLink))
                                {
                                    // UpdateLinkID is a comma-separated list of project info Ids,
                                    // and the i-th Id supplies placeholder {i}.
                                    string[] fieldArray = argsFiledLink.Split(new char[] { ',' });
                                    if (fieldArray.Length >= 1)
                                    {
                                        string[] valArray = new string[fieldArray.Length];
                                        int i = 0;
                                        foreach (var filedName in fieldArray)
                                        {
                                            ProjectNumberInfo proInfo = projectInfoList.FirstOrDefault(a => a.Id == filedName);
                                            if (proInfo != null)
                                            {
                                                // A missing project info, or one with a null or
                                                // empty Value, contributes an empty string.
                                                valArray[i] = string.IsNullOrEmpty(proInfo.Value) ? string.Empty : proInfo.Value;
                                            }
                                            else
                                            {
                                                valArray[i] = string.Empty;
                                            }
                                            i++;
                                        }
                                        // For example, OriginalName "Total {0} of {1}", with P1's
                                        // value "3" and P2 absent, gives "Total 3 of ". A
                                        // placeholder index at or beyond the number of Ids makes
                                        // string.Format throw FormatException.
                                        itemChildUpdate.Name = string.Format(itemChildUpdate.OriginalName, valArray);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
