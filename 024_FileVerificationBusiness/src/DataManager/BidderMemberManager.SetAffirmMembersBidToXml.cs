/*
 * Selects one record type from a data XML file by matching a project type, then copies its
 * bidder-related member lists into the first List element of a target XML file and saves that file
 * over itself. The record type's bidder member list is first cut down to members holding the
 * bid-member marker, and the marker values of those survivors form a name list. Each further list
 * the record type has (nobids, bid-open, bid-not-open, only-bid) is filtered against that name
 * list by an attitude value, replaces any same-named list in the target, and is appended. If no
 * record type matches and none is marked default, the method returns before saving, so the target
 * file stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.DataService;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using Aspose.Pdf;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Text;

namespace FileVerification.Business.DataManager
{
    public partial class BidderMemberManager
    {
        /// <summary>
        /// 向Member中加入投标人委员信息
        /// </summary>
        public static void SetAffirmMembersBidToXml(string dataPath, string targetPath, string projectType)
        {
            // Both files are read fully into memory. Every change below is made on these trees and
            // is written only at the end, and only to targetPath.
            XElement data = XElement.Load(dataPath);
            XElement target = XElement.Load(targetPath);
            // No writer puts this attribute on the target (FileInfo.xml as BaseDataWriteService writes it) and
            // nothing below uses it, so a missing one reads as null.
            var systemName = target.Attribute(FieldConst.Attribute_SystemName)?.Value;
            XElement projectTypeEle = null;
            // Record types are tried in document order and the breaks stop at the first match, so
            // a later record type that would also match is never chosen.
            foreach (XElement type in data.Elements(FieldConst.Entity_RecordType))
            {
                // A record type without the value attribute gets an empty string, which can match
                // only through the equality branch, that is, when projectType is itself empty.
                var val = type.Attribute(FieldConst.Entity_Attr_ValueField) != null
                    ? type.Attribute(FieldConst.Entity_Attr_ValueField).Value
                    : "";
                
                //处理同时选择“施工、监理& 货物”类型措施办法的多选情况
                if (!string.IsNullOrEmpty(val) && val.Contains(FieldConst.Symbol_Comma))
                {
                    var vals = val.Split(',');
                    // Multi-valued record types are split on ','. For example, val "A,B" against
                    // projectType "B,C" gives {A,B} and {B,C}; their intersection {B} is not
                    // empty, so this record type is chosen.
                    if (projectType.Contains(FieldConst.Symbol_Comma))
                    {
                        var valstype = projectType.Split(',');
                        if (vals.Intersect(valstype).Count() > 0)
                        {
                            projectTypeEle = type;
                            break;
                        }
                        else if (val == FieldConst.Entity_WorkProperties_Construction
                            && projectType == FieldConst.Entity_WorkProperties_Monitoring)
                        {
                            // This branch accepts the record type with no shared part when its
                            // whole value equals the construction constant and projectType is
                            // exactly the monitoring constant.
                            projectTypeEle = type;
                            break;
                        }
                    }
                    else
                    {
                        // A single projectType must equal one of the split parts: val "A,B"
                        // matches projectType "B" but not "AB".
                        if (vals.Contains(projectType))
                        {
                            projectTypeEle = type;
                            break;
                        }
                        else if (val == FieldConst.Entity_WorkProperties_Construction
                            && projectType == FieldConst.Entity_WorkProperties_Monitoring)
                        {
                            projectTypeEle = type;
                            break;
                        }
                    }
                }
                else if (projectType == val)
                {
                    // Record types whose value holds no comma symbol need an exact, case-sensitive
                    // match.
                    projectTypeEle = type;
                    break;
                }                
            }
            if (projectTypeEle == null)
            {
                // This is the fallback, used only when no value matched: the first record type
                // whose default attribute carries the default value.
                projectTypeEle = data.Elements(FieldConst.Entity_RecordType).FirstOrDefault(e => e.Attribute(FieldConst.Attribute_Default) != null
                    && e.Attribute(FieldConst.Attribute_Default).Value == FieldConst.Attribute_DefaultValue);
            }
            if (projectTypeEle == null)
            {
                return;
            }

            // Every list appended below goes to this first List element of the target. Other List
            // elements receive nothing, but they can still lose a same-named list in the removal
            // steps.
            XElement memTempEle = target.Elements(FieldConst.Entity_List)
                .FirstOrDefault();
            
            XElement memberListEle = null;
            // The bidder list is found by its Name attribute. The lambda reads Name directly, so
            // each MemberList in the record type is expected to carry one.
            memberListEle = projectTypeEle.Elements(FieldConst.Entity_MemberList).FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_BidderMembers);
            // expertEles is a lazy query over the list's children, so each enumeration sees the
            // members present at that moment.
            var expertEles = memberListEle.Elements(FieldConst.Entity_Member_Element);
            // ToArray takes a snapshot so members can be removed inside the loop. A member
            // survives only if one of its Int children has a Value equal to the bid-member
            // constant.
            foreach (XElement expMem in expertEles.ToArray())
            {
                XElement mType = expMem.Elements(FieldConst.Entity_Int).FirstOrDefault(e => e.Attribute(FieldConst.Attribute_Value) != null
                    && e.Attribute(FieldConst.Attribute_Value).Value == FieldConst.Entity_BidMember);
                if (mType == null)
                {
                    expMem.Remove();
                }
            }
            List<string> objNames = new List<string>();
            // Because the query runs again here, only surviving members are visited, so the lookup
            // below always finds the marker Int.
            foreach (XElement mem in expertEles)
            {
                // The collected value is the one the filter matched, so every entry equals the
                // bid-member constant. objNames is empty when no member survived; otherwise it
                // holds that constant once per member.
                string objName = mem.Elements(FieldConst.Entity_Int).FirstOrDefault(e => e.Attribute(FieldConst.Attribute_Value) != null
                        && e.Attribute(FieldConst.Attribute_Value).Value == FieldConst.Entity_BidMember)
                        .Attribute(FieldConst.Attribute_Value).Value;
                objNames.Add(objName);
            }

            //(1)将Expert专家、Dept.Member委员添加到Office中的委员列表
            XElement excExpMemListEle = null;
            // The search covers the MemberList children of every List in the target, and only the
            // first one with the affirm name is removed.
            excExpMemListEle = target.Elements(FieldConst.Entity_List).Elements(FieldConst.Entity_MemberList)
                .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AffirmMembers);
            if (excExpMemListEle != null)
            {
                excExpMemListEle.Remove();
            }
            //将资质审查小标列表移动到BidMemeberLis下
            if (memberListEle.Elements(FieldConst.Entity_Member_Element).Count() > 1)
            {
                // With two or more surviving members, the list is renamed to the qualification
                // name before it is appended. With zero or one it keeps the bidder-members name.
                memberListEle.SetAttributeValue(FieldConst.Attribute_Name, FieldConst.Entity_QualificationMemberList);
            }
            // The bidder list is appended after the affirm list is removed. It is appended even
            // when all its members were removed.
            memTempEle.Add(memberListEle);

            //(2)将nobids专家流标时的专家添加到Office中的委员列表
            XElement nobidsExpMemListEle = projectTypeEle.Elements(FieldConst.Entity_MemberList)
                .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_NobidsBidMembers);
            // This step runs only when the record type has a nobids list; otherwise any nobids
            // list already in the target is left untouched.
            if (nobidsExpMemListEle != null)
            {
                foreach (XElement expMem in nobidsExpMemListEle.Elements(FieldConst.Entity_Member_Element).ToArray())
                {
                    // Members without an Int named for the nobids attitude are dropped. The rest
                    // stay only if that Int's Value is in objNames, which means it equals the
                    // bid-member constant. None stay when objNames is empty. For example, with one
                    // surviving bidder, a member whose attitude value is the bid-member constant
                    // is kept, and any other value is removed.
                    if (expMem.Elements(FieldConst.Entity_Int).FirstOrDefault(
                            e => e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeIntnobids) == null)
                    {
                        expMem.Remove();
                    }
                    else
                    {
                        var name = expMem.Elements(FieldConst.Entity_Int).FirstOrDefault(e =>
                                e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeIntnobids)
                            .Attribute(FieldConst.Attribute_Value).Value;
                        if (objNames != null && !objNames.Contains(name))
                        {
                            expMem.Remove();
                        }
                    }
                }
                // This takes the first MemberList named as the nobids list across all List
                // elements, so the target does not hold two of them.
                XElement removeBitMemListEle = target.Elements(FieldConst.Entity_List).Elements(FieldConst.Entity_MemberList)
                    .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name) != null
                        && m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_NobidsBidMembers);
                if (removeBitMemListEle != null)
                {
                    removeBitMemListEle.Remove();
                }
                // Lists are appended after those already added, so the order of lists in the
                // target follows the order of these steps.
                memTempEle.Add(nobidsExpMemListEle);
            }

            //(4) 处理知道要求不进行资质审查时的项目类型
            XElement bidOpenMemListEle = projectTypeEle.Elements(FieldConst.Entity_MemberList).FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_BidOpenMemberList);
            // The bid-open, bid-not-open and only-bid steps repeat the nobids pattern, but they
            // read the Int named by the general attitude constant instead.
            if (bidOpenMemListEle != null)
            {
                // ToArray again takes a snapshot of the members, so removing them inside the loop
                // does not disturb the iteration.
                foreach (XElement itemMemListEle in bidOpenMemListEle.Elements(FieldConst.Entity_Member_Element).ToArray())
                {
                    if (itemMemListEle.Elements(FieldConst.Entity_Int).FirstOrDefault(
                            e => e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeInt) == null)
                    {
                        itemMemListEle.Remove();
                    }
                    else
                    {
                        var val = itemMemListEle.Elements(FieldConst.Entity_Int).FirstOrDefault(e =>
                                e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeInt)
                            .Attribute(FieldConst.Attribute_Value).Value;
                        // objNames is created above and is never null here; the check that decides
                        // the outcome is membership.
                        if (objNames != null && !objNames.Contains(val))
                        {
                            itemMemListEle.Remove();
                        }
                    }
                }
                // This removes the first MemberList in the target with the same name, the same rule
                // as in the nobids step.
                XElement removeBitMemListEle = target.Elements(FieldConst.Entity_List).Elements(FieldConst.Entity_MemberList)
                    .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name)!=null
                        && m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_BidOpenMemberList);
                if (removeBitMemListEle != null)
                {
                    removeBitMemListEle.Remove();
                }
                // The filtered bid-open list can end up with no Member children; it is still
                // appended as an empty list.
                memTempEle.Add(bidOpenMemListEle);
            }

            //(5)处理知道要求进行资质审查时的项目类型
            XElement bidNotOpenMemListEle = projectTypeEle.Elements(FieldConst.Entity_MemberList)
                .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_BidNotOpenMemberList);
            // The bid-not-open list goes through the same sequence: filter its members, replace
            // the same-named list in the target, append.
            if (bidNotOpenMemListEle != null)
            {
                foreach (XElement itemMemListEle in bidNotOpenMemListEle.Elements(FieldConst.Entity_Member_Element).ToArray())
                {
                    if (itemMemListEle.Elements(FieldConst.Entity_Int).FirstOrDefault(
                            e => e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeInt) == null)
                    {
                        itemMemListEle.Remove();
                    }
                    else
                    {
                        var val = itemMemListEle.Elements(FieldConst.Entity_Int).FirstOrDefault(e =>
                                e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeInt)
                            .Attribute(FieldConst.Attribute_Value).Value;
                        if (objNames != null && !objNames.Contains(val))
                        {
                            itemMemListEle.Remove();
                        }
                    }
                }
                // This removes the first MemberList with the same name found in the target before the append.
                XElement removeBitMemListEle = target.Elements(FieldConst.Entity_List).Elements(FieldConst.Entity_MemberList)
                    .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name)!=null
                        && m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_BidNotOpenMemberList);
                if (removeBitMemListEle != null)
                {
                    removeBitMemListEle.Remove();
                }
                memTempEle.Add(bidNotOpenMemListEle);
            }
            //收集存储possibleToBid的bidderID的list
            XElement onlyBidMemListEle = projectTypeEle.Elements(FieldConst.Entity_MemberList)
                .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_OnlyBidMemberList);
            // The only-bid list goes through the same sequence and is the last list appended to
            // the target's first List.
            if (onlyBidMemListEle != null)
            {
                foreach (XElement itemMemListEle in onlyBidMemListEle.Elements(FieldConst.Entity_Member_Element).ToArray())
                {
                    if (itemMemListEle.Elements(FieldConst.Entity_Int).FirstOrDefault(
                            e => e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeInt) == null)
                    {
                        itemMemListEle.Remove();
                    }
                    else
                    {
                          var val = itemMemListEle.Elements(FieldConst.Entity_Int).FirstOrDefault(e =>
                                e.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_AttitudeInt)
                            .Attribute(FieldConst.Attribute_Value).Value;
                        if (objNames != null && !objNames.Contains(val))
                        {
                            itemMemListEle.Remove();
                        }
                    }
                }
                // This removes the first MemberList with the same name found in the target before the append.
                XElement removeBitMemListEle = target.Elements(FieldConst.Entity_List).Elements(FieldConst.Entity_MemberList)
                    .FirstOrDefault(m => m.Attribute(FieldConst.Attribute_Name) != null
                        && m.Attribute(FieldConst.Attribute_Name).Value == FieldConst.Entity_OnlyBidMemberList);
                if (removeBitMemListEle != null)
                {
                    removeBitMemListEle.Remove();
                }
                memTempEle.Add(onlyBidMemListEle);
            }

            // Saving happens only on this path. The early return when no record type is found
            // skips it.
            target.Save(targetPath);
        }
    }
}
