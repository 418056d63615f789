/*
 * Copies bidder configuration entries from a knowledge-base XML file into one user section of a
 * target XML file, then saves the target. The method first keeps only knowledge-base UserInfo
 * elements tagged "dyi" and picks one with a cached predicate. It then finds the first target
 * UserInfo whose ProjectType fits the requested projectType. For each of four
 * XD_BidderConfigInfoGroup groups, it deletes target entries whose key values equal an incoming
 * entry's and appends the incoming entry. Existing keyed entries are therefore replaced and new
 * ones added. Only the target file is written, and only when both user sections are found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.Business.DataManager
{
    /// <summary>
    /// 建设单位招标项目投标人信息　BLL层处理数据
    /// </summary>
    public partial class BidderMemberManager
    {

        /// <summary>
        /// 根据项目类型路线判断同步哪一组数据
        /// </summary>
        /// <param name="dataPath"></param>
        /// <param name="targetPath"></param>
        /// <param name="projectType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateMembersBidToXml(string dataPath, string targetPath, string projectType)
        {
            #region 知识库中投标人数据
            // The knowledge-base document is never saved, so the removals below change only this
            // in-memory copy.
            var xElementLoad = XElement.Load(dataPath); //知识库xml
            #endregion
            var targetElement = XElement.Load(targetPath);//目标文档 
            //获取知识库中的UserInfoGroup
            var sklUserInfoGroup = xElementLoad;
            // ToArray takes a snapshot first, because removing elements while lazily enumerating
            // Elements() could end the loop early and skip siblings.
            foreach (var item in sklUserInfoGroup.Elements("UserInfo").ToArray())
            {
                var data = item.Attribute("ProjectType") != null ? item.Attribute("ProjectType").Value : "";
                // This is a substring test, so any ProjectType containing "dyi" is kept. An
                // element with no ProjectType reads as "" and is removed.
                if (!data.Contains("dyi"))
                    item.Remove();
            }
            // If no knowledge-base section is selected, the method returns before loading any
            // groups, and the target file is left untouched.
            var currentUserInfo = sklUserInfoGroup.Elements("UserInfo").FirstOrDefault(PredicateCache.Instance.AttributeValueContainsMarker02);
            if (currentUserInfo == null)
                return;
            #region 目标文档中找到符合项目类型的ＸＭＬ数据
            var targetUserInfoGroup = targetElement;
            XElement targetUserInfo = null;
            // Only the first matching UserInfo is used; the break statements stop at it even if
            // later elements would also match.
            foreach (var item in targetUserInfoGroup.Elements("UserInfo"))//从目标XML中查找相关数据
            {
                var projectTypeAttribute = item.Attribute("ProjectType") != null ? item.Attribute("ProjectType").Value : "";
                if (!String.IsNullOrEmpty(projectTypeAttribute) && projectTypeAttribute.Contains(","))//待更新用户是多标段通用
                {
                    var projectTypeArray = projectTypeAttribute.Split(',');
                    if (!projectType.Contains(","))
                    {
                        // A single requested type matches if it is one of the listed types, or if
                        // the entry is "建设工程" and the request is "dyi". A bare "建设工程" has no
                        // comma, so it is matched in the branch for entries without a comma.
                        if (projectTypeArray.Contains(projectType) || (projectTypeAttribute == "建设工程" && projectType == "dyi"))  //(包含）或 (项目类型为通用）
                        {
                            targetUserInfo = item;
                            break;
                        }
                    }
                    else
                    {
                        // Both lists are split on bare commas without trimming. For example, entry
                        // "a,b" and request "b,c" share "b" and match, but entry "a, b" yields "
                        // b", which does not equal "b".
                        var projectTypeNewArray = projectType.Split(',');
                        if (projectTypeArray.Intersect(projectTypeNewArray).Count() > 0 || (projectTypeAttribute == "建设工程" && projectType == "dyi"))  //(包含）或 (项目类型为通用）
                        {
                            targetUserInfo = item;
                            break;
                        }
                    }
                }
                else
                {
                    // Entries without a comma, including a missing attribute read as "", need an
                    // exact match, so an empty projectType matches an entry with no ProjectType.
                    // The generic "建设工程" entry also matches a "dyi" request.
                    if (projectType == projectTypeAttribute || (projectTypeAttribute == "建设工程" && projectType == "dyi"))  //(相等）或 (项目类型为通用）
                    {
                        targetUserInfo = item;
                        break;
                    }
                }
            }
            // Reaching here with no match also skips the save, so a request for an unlisted
            // project type changes nothing on disk.
            if (targetUserInfo == null)//目标文档未找到匹配项目类型
                return;
            #endregion
            #region 同步数据
            // Each group is located by its own predicate, and the code expects every one to exist.
            // A missing group, XD_BidderConfigPb key or Value attribute raises a
            // NullReferenceException before the save, so the target file stays unchanged.
            var skl_Person = currentUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsAttributeValue36).Elements("XD_BidderConfigInfo");//知识库中投标人

            var targetUserInfoGroupN = targetUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsAttributeValue37);
            var target_Persons = targetUserInfoGroupN.Elements("XD_BidderConfigInfo");//目标文档中投标人

            foreach (var item in skl_Person)
            {
                // The first group is matched on a single key value read from the Value attribute
                // of the selected XD_BidderConfigPb child.
                var pbId = item.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsAttributeValue38).Attribute("Value").Value;
                // target_Persons is a lazy query, so each ToArray re-reads the group, including
                // entries added in earlier passes. If two incoming entries share a key, the second
                // removes the copy of the first and only the last one remains.
                foreach (var innerMember in target_Persons.ToArray())
                {
                    var sklpbId = innerMember.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsAttributeValue39).Attribute("Value").Value;
                    if (pbId == sklpbId)
                        innerMember.Remove();
                }
                // The incoming element still belongs to the knowledge-base document, so Add
                // attaches a copy. The source sequence being enumerated is therefore not
                // disturbed.
                targetUserInfoGroupN.Add(item);
            }

            //第二组数据（按两个值匹配）
            var sklSecondInfos = currentUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsAttributeValue40).Elements("XD_BidderConfigInfo").ToList();
            // The second group follows the same replace-then-append pattern as the first. Here,
            // however, a target entry is removed only when both of its key values equal the
            // incoming entry's.
            XElement targetSecondGroup = null;
            targetSecondGroup = targetUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsAttributeValue41);
            var targetSecondInfos = targetSecondGroup.Elements("XD_BidderConfigInfo");

            foreach (var item in sklSecondInfos)
            {
                // Each key is read from a different XD_BidderConfigPb child chosen by its own
                // predicate. An entry matching on one key but not the other is kept, so both
                // versions end up in the group.
                var firstKey = item.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsAttributeValue42).Attribute("Value").Value;
                var secondKey = item.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch1).Attribute("Value").Value;
                foreach (var innerMember in targetSecondInfos.ToArray())
                {
                    var targetFirstKey = innerMember.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch2).Attribute("Value").Value;
                    var targetSecondKey = innerMember.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch3).Attribute("Value").Value;
                    if (firstKey == targetFirstKey && secondKey == targetSecondKey)
                        innerMember.Remove();
                }
                // Appended entries go to the end of the group, so replaced entries move from their
                // old position to after the untouched ones.
                targetSecondGroup.Add(item);
            }

            //第三组数据（按两个值匹配）
            var sklThirdInfos = currentUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsElementMatch4).Elements("XD_BidderConfigInfo");
            // The third group repeats the two-key rule of the second, with its own predicates for
            // the group and for each key.
            XElement targetThirdGroup = null;
            targetThirdGroup = targetUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsElementMatch5);
            var targetThirdInfos = targetThirdGroup.Elements("XD_BidderConfigInfo");

            foreach (var item in sklThirdInfos)
            {
                var firstKey = item.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch6).Attribute("Value").Value;
                var secondKey = item.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch7).Attribute("Value").Value;
                foreach (var innerMember in targetThirdInfos.ToArray())
                {
                    var targetFirstKey = innerMember.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch8).Attribute("Value").Value;
                    var targetSecondKey = innerMember.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch9).Attribute("Value").Value;
                    if (firstKey == targetFirstKey && secondKey == targetSecondKey)
                        innerMember.Remove();
                }
                targetThirdGroup.Add(item);
            }

            //第四组数据（按两个值匹配）
            var sklFourthInfos = currentUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsElementMatch10).Elements("XD_BidderConfigInfo");
            // The fourth group also uses the two-key rule, and the same missing-element behaviour
            // applies to it.
            XElement targetFourthGroup = null;
            targetFourthGroup = targetUserInfo.Elements("XD_BidderConfigInfoGroup")
                .FirstOrDefault(PredicateCache.Instance.IsElementMatch11);
            var targetFourthInfos = targetFourthGroup.Elements("XD_BidderConfigInfo");

            foreach (var item in sklFourthInfos)
            {
                var firstKey = item.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch12).Attribute("Value").Value;
                var secondKey = item.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch13).Attribute("Value").Value;
                foreach (var innerMember in targetFourthInfos.ToArray())
                {
                    var targetFirstKey = innerMember.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch14).Attribute("Value").Value;
                    var targetSecondKey = innerMember.Elements("XD_BidderConfigPb").FirstOrDefault(PredicateCache.Instance.IsElementMatch15).Attribute("Value").Value;
                    if (firstKey == targetFirstKey && secondKey == targetSecondKey)
                        innerMember.Remove();
                }
                targetFourthGroup.Add(item);
            }
            #endregion
            // The whole target document is rewritten in place at targetPath. This happens only
            // after all four groups have been processed without error.
            targetElement.Save(targetPath);
        }

    }
}
