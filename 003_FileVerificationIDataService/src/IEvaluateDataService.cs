/*
 * Evaluation-data contract that yields PrimaryEvaluateInfo and TechReviewArticles lists. Every Get
 * method starts from an XElement config, most also with project number infos. The Load methods
 * start from a BidderFileInfo or a ProjectEditInfo, and most of them are keyed by a string markId.
 * The Swb variants sit next to plain ones; GetSwbTechReviewArticles takes only the config, without
 * the select list and project-number collections that GetTechReviewArticles needs.
 */
using FileVerification.Common;
using FileVerification.Model;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FileVerification.IDataService
{
    public interface IEvaluateDataService
    {
        List<PrimaryEvaluateInfo> GetPrimaryEvaluateInfos(XElement configEle,
                                                          IList<ProjectNumberInfo> prjInfos);
        List<PrimaryEvaluateInfo> GetSwbPrimaryEvaluateInfos(XElement configEle,
                                                          IList<ProjectNumberInfo> prjInfos);

        /// <summary>
        /// Takes the select and project number data as ThreadSafeObservableCollection rather than
        /// IList, unlike the primary evaluation methods.
        /// </summary>
        List<TechReviewArticles> GetTechReviewArticles(XElement configEle,
                                                       ThreadSafeObservableCollection<SelectInfo> selectList,
                                                       ThreadSafeObservableCollection<ProjectNumberInfo> projectNumberInfos);

        List<TechReviewArticles> GetSwbTechReviewArticles(XElement configEle);

        List<EvaluationMethodOfItemInfo> GetDefaultEvaluationMethodOfItemList(XElement configEle);


        /// <summary>
        /// Returns nothing, so its results reach callers only through prjFileInfo.
        /// </summary>
        void LoadTechEvaluateInfoFormDataXml(BidderFileInfo prjFileInfo);

        List<PrimaryEvaluateInfo> LoadPrimaryEvaluateInfo(BidderFileInfo prjFileInfo, string markId);

        /// <summary>
        /// 从配置文件获取到当前标签页的数据
        /// </summary>
        List<PrimaryEvaluateInfo> GetPrimaryInfos(XElement configEle, string markId, IList<ProjectNumberInfo> prjInfos);


        /// <summary>
        /// 从XML截取数据到评审因素中  其他标段
        /// </summary>
        List<TechReviewArticles> LoadTechEvaluateInfo(BidderFileInfo prjFileInfo, string markId);

        /// <summary>
        /// Overload that takes the XML element explicitly, together with a ProjectEditInfo instead
        /// of a BidderFileInfo.
        /// </summary>
        List<TechReviewArticles> LoadTechEvaluateInfo(ProjectEditInfo prjFileInfo, XElement element, string markId);

        /// <summary>
        /// 从XML截取数据到评审因素中   物探标段
        /// </summary>
        List<TechReviewArticles> LoadTechSwbEvaluateInfo(BidderFileInfo prjFileInfo, string markId);

        List<TechReviewArticles> GetTechEvaluateInfo(XElement xElementConfig, string markId, IList<ProjectNumberInfo> projectInfoList);
    }
}
