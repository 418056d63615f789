/*
 * Rebuilds a bidder's primary evaluation entries from the bid-result section of its XML config.
 * Each rptcontents node is passed by its index attribute to
 * EvaluateInfoManager.LoadPrimaryEvaluateInfo, but only when the node's part attribute and the
 * project type read from ProjectInfoList fit one of several combinations. For first-part nodes,
 * once the list is non-empty and the config version check passes, values looked up in
 * ProjectInfoList for the project's category are written into the entries with Index "0" and "-1".
 * All state lives on the passed BidderFileInfo: its config XML, its project key/value list, its
 * update version and the evaluation list that is cleared and refilled.
 */
using System;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Zenrefen.BaseInfoCheck;
using Newtonsoft.Json;
using System.Xml.Linq;
using FileVerification.WPF.ViewModelBase.Common;
using Microsoft.Win32;
using Mouse = System.Windows.Input.Mouse;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using test = FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// 工程管理-业务逻辑处理类
    /// </summary>
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        #region 获取投标人级别初步评估的报审内容
        /// <summary>
        /// Returns nothing; the result is the refilled bidderFileInfo.PrimaryEvaluateInfoList.
        /// XElementConfig, ProjectInfoList and PrimaryEvaluateInfoList are dereferenced without
        /// null checks. UpdateVersionInfo is dereferenced as well, but only when a first-part node
        /// is handled.
        /// </summary>
        private void GetPrimaryEvaluateSBNR(BidderFileInfo bidderFileInfo)
        {
            XElement resultXml = bidderFileInfo.XElementConfig.Element(MyStringName.bidresult);
            // When the config has no bidresult element, the method returns without touching the
            // list, so entries from an earlier call stay as they were.
            if (resultXml != null)
            {
                var logs = resultXml.Elements(MyStringName.rptcontents);
                if (logs != null)
                {
                    // The list is cleared once, before the loop, so entries loaded for successive
                    // nodes build up in one list. The Index "0" and "-1" lookups further down
                    // search that whole list, not just the current node's entries.
                    bidderFileInfo.PrimaryEvaluateInfoList.Clear();
                    // The project type is the value of the first xmsibie entry, or null when there
                    // is none. Null differs from "bcfa6g198ac", so first-part nodes are still
                    // loaded in that case.
                    string projectType = bidderFileInfo.ProjectInfoList
                        .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.xmsibie; })
                        .Select(delegate(ProjectNumberInfo x) { return x.Value; }).FirstOrDefault();
                    // Nodes are handled in document order, and every load call receives the same
                    // bidderFileInfo.
                    foreach (XElement node in logs)
                    {
                        // Only nodes whose part is "first", in a project whose type is not
                        // "bcfa6g198ac", take this branch. All other nodes fall to the else
                        // branch, including first-part nodes of that type and nodes with no part
                        // attribute.
                        if (node.Attribute(MyStringName.part) != null &&
                            node.Attribute(MyStringName.part).Value == "first" && projectType != "bcfa6g198ac")
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFileInfo,
                                XmlHelper.GetXmlAttributeValue(node, MyStringName.index));
                            // Label filling runs only when SortIdxCompare returns true for the
                            // configured FileUpdateCode against the file's ConfigUpdateVersion and
                            // the list holds at least one entry. Otherwise the loaded entries are
                            // left exactly as the load call produced them.
                            if (

                                FormatHelper.SortIdxCompare(ConfigDataInfo.FileUpdateCode,
                                    bidderFileInfo.UpdateVersionInfo.ConfigUpdateVersion, false)
                                && bidderFileInfo.PrimaryEvaluateInfoList != null &&
                                bidderFileInfo.PrimaryEvaluateInfoList.Count > 0
                            )
                            {
                                // All four values start as empty strings. If the category entry is
                                // missing or matches no case, the Index "0" fields become empty
                                // and the format below receives empty option words for otherkey
                                // and an empty fifth slot.
                                string ckqk = "";
                                string supTJkey = "";
                                string otherkey = "";
                                string BIDBZ = "";
                                // Only the first ProjectInfoList entry with the baoShencanShu key
                                // decides which set of keys is read.
                                ProjectNumberInfo aqxk = bidderFileInfo.ProjectInfoList.FirstOrDefault(
                                    delegate(ProjectNumberInfo x) { return x.Key == MyStringName.baoShencanShu; });
                                if (aqxk != null)
                                {
                                    // Each category accepts three spellings: a Chinese label, a
                                    // short English word and a MyStringName constant. Every case
                                    // fills the same four variables but reads them from its own
                                    // set of keys. Inside a matched case, a key absent from
                                    // ProjectInfoList yields null through FirstOrDefault, not an
                                    // empty string.
                                    switch (aqxk.Value)
                                    {
                                        case "房建工程":
                                        case "market":
                                        case MyStringName.fangJian:
                                            ckqk = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.waiBao; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            supTJkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.supTJ; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            otherkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.otherKey; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            BIDBZ = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.bidbuz5; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            break;
                                        // The municipal-works spellings read the keys suffixed 18,
                                        // with bidbuz58 for BIDBZ.
                                        case "市政工程":
                                        case "munis":
                                        case MyStringName.shiZheng:
                                            ckqk = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.waiBao18; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            supTJkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.supTJ18; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            otherkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.otherKey18; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            BIDBZ = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.bidbuz58; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            break;
                                        // The traffic-works case shares MyStringName.pack7 with
                                        // the project-type test further down, where pack7 pairs
                                        // with part "forth".
                                        case "交通工程":
                                        case "traff":
                                        case MyStringName.pack7:
                                            ckqk = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.waiBao13; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            supTJkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.supTJ13; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            otherkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.otherKey13; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            BIDBZ = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.bidbuz54; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            break;
                                        // The lifting-equipment spellings read the keys suffixed
                                        // 16, with bidbuz56 for BIDBZ.
                                        case "起重设备安装":
                                        case "holst":
                                        case MyStringName.qiZhong:
                                            ckqk = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.waiBao16; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            supTJkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.supTJ16; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            otherkey = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.otherKey16; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            BIDBZ = bidderFileInfo.ProjectInfoList
                                                .Where(delegate(ProjectNumberInfo x) { return x.Key == MyStringName.bidbuz56; })
                                                .Select(delegate(ProjectNumberInfo x) { return x.Value; })
                                                .FirstOrDefault();
                                            break;
                                    }
                                }
                                // Only the first entry with Index "0" is updated. Its PSBZ takes
                                // ckqk and its FileNodeNew takes supTJkey; either can be null when
                                // its key was missing in a matched case.
                                PrimaryEvaluateInfo zero =
                                    bidderFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(
                                        (PrimaryEvaluateInfo x) => x.Index == "0");
                                if (zero != null)
                                {
                                    zero.PSBZ = ckqk;
                                    zero.FileNodeNew = supTJkey;
                                }
                                // The first entry with Index "-1" gets a text built from a
                                // template stored inside the current XML node.
                                PrimaryEvaluateInfo pass =
                                    bidderFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(
                                        (PrimaryEvaluateInfo x) => x.Index == "-1");
                                if (pass != null)
                                {
                                    // The template is the text of the first _Remark child whose
                                    // key attribute has the value MyStringName.key. If no such
                                    // child exists, remark is null and string.Format throws
                                    // ArgumentNullException.
                                    string remark =
                                        node.Elements(MyStringName._Remark)
                                            .Where(delegate(XElement x)
                                            {
                                                XAttribute xAttribute = x.Attribute(MyStringName.key);
                                                return xAttribute != null && xAttribute.Value == MyStringName.key;
                                            })
                                            .Select(delegate(XElement x) { return x.Value; })
                                            .FirstOrDefault();
                                    // Slots {0} to {3} each become WORD_CHECK when otherkey equals
                                    // xuanXiang1, 2, 3 or 4 respectively, and WORD_UNCHECK
                                    // otherwise; slot {4} is BIDBZ. For example, otherkey equal to
                                    // xuanXiang2 gives UNCHECK, CHECK, UNCHECK, UNCHECK, BIDBZ. A
                                    // template that refers to an index above 4 throws
                                    // FormatException.
                                    pass.PSBZ = string.Format(remark, new object[]
                                    {
                                        otherkey == MyStringName.xuanXiang1 ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        otherkey == MyStringName.xuanXiang2 ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        otherkey == MyStringName.xuanXiang3 ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        otherkey == MyStringName.xuanXiang4 ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        BIDBZ
                                    });
                                }
                            }
                        }
                        else
                        {
                            // This check also sees first-part nodes of type "bcfa6g198ac" and
                            // nodes without a part attribute; for them it matches only if their
                            // part value equals partSecond.
                            if (node.Attribute(MyStringName.part) != null &&
                                node.Attribute(MyStringName.part).Value == MyStringName.partSecond)
                            {
                                // A partSecond node is loaded for project type "bcfa6g198ac" or
                                // "bcfa6g198a". The continue then skips the part test below, so
                                // the same node cannot be loaded a second time.
                                if (projectType == "bcfa6g198ac" || projectType == "bcfa6g198a")
                                {
                                    EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFileInfo,
                                        XmlHelper.GetXmlAttributeValue(node, MyStringName.index));
                                    continue;
                                }
                            }
                            if (node.Attribute(MyStringName.part) != null)
                            {
                                // Because && binds tighter than ||, this reads as (part "forth"
                                // and type pack7) or (part "seven" and type pack8). Nodes matching
                                // neither pair are not loaded.
                                if (node.Attribute(MyStringName.part).Value == "forth" && projectType == MyStringName.pack7
                                    ||
                                    node.Attribute(MyStringName.part).Value == "seven" && projectType == MyStringName.pack8)
                                {
                                    // Nodes loaded here skip the Index "0" and "-1" label filling,
                                    // because that filling runs only in the first-part branch.
                                    EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFileInfo,
                                        XmlHelper.GetXmlAttributeValue(node, MyStringName.index));
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
