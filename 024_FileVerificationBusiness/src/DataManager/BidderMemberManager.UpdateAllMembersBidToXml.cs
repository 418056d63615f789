/*
 * Merges per-member settings from a data XML file into a target XML file and writes the result
 * back over the target. Each data Member is matched to a target Member whose MemberId child has
 * the same Value. Inside that member's MemberMemberTypeGroup with MemberTypeId "1004", five passes
 * replace existing entries that share key TemplateId values with the incoming element, then append
 * it. All edits happen on the two in-memory trees, and the target is saved once after every member
 * is processed.
 */
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Business.DataManager
{
    public partial class BidderMemberManager
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateAllMembersBidToXml(string dataPath, string targetPath)
        {
            // Both files are fully loaded before any change, so a load failure leaves the target
            // file untouched.
            var dataDoc = XElement.Load(dataPath);
            var targetDoc = XElement.Load(targetPath);
            foreach (var item in dataDoc.Elements("Member"))
            {
                // A data Member without an Id attribute throws here, and nothing is saved.
                var memberId = item.Attribute("Id").Value;


                // Only the first target Member with a matching MemberId child is used. Every
                // MemberId child it inspects must carry a Value attribute, or the lookup throws.
                var curMem = targetDoc.Elements("Member").FirstOrDefault(src => (src.Elements("MemberId").FirstOrDefault(mID => (mID.Attribute("Value").Value == memberId) ) != null));

                // Data members with no counterpart in the target are skipped silently.
                if (curMem != null)
                {

                    // This selects Event/Content from anywhere in the data document, not only
                    // under the current member. Each matched member therefore receives the same
                    // set.
                    var contentElms = dataDoc.XPathSelectElements("//Event/Content");
                    // The member is assumed to have a 1004 group: if it is missing, the Elements
                    // call on the next line throws.
                    var mmSettingElm = curMem.Elements("MemberMemberTypeGroup").FirstOrDefault(src => (src.Attribute("MemberTypeId").Value == "1004"));
                    var tmpTypeList = mmSettingElm.Elements("MemberTypeDocumentGroup");

                    foreach (var elm in contentElms)
                    {
                        // The filter already requires Value "90", so tempId is "90" whenever such
                        // a child exists. If no such child exists, reading Attribute on the null
                        // result throws.
                        var tempId = elm.Elements("TemplateId").FirstOrDefault(t => (t.Attribute("Value").Value == "90")).Attribute("Value").Value;
                        // The array snapshot lets entries be removed inside the loop without
                        // disturbing enumeration. It is retaken for each source element, so it
                        // reflects earlier removals and additions.
                        var tempList = tmpTypeList.ToArray();
                        foreach (var elm1 in tempList)
                        {
                            var tempId1 = elm1.Elements("TemplateId").FirstOrDefault(t => (t.Attribute("Value").Value == "90")).Attribute("Value").Value;
                            if (tempId == tempId1)
                            {
                                elm1.Remove();
                            }
                        }
                        // The incoming element is appended only after every matching entry has
                        // been removed, leaving one entry per key.
                        mmSettingElm.Add(elm);
                    }
                    // ToList fixes the set of Doc elements before any of them is added to the
                    // target tree.
                    var docEl = dataDoc.XPathSelectElements("//Event/Doc").ToList();

                    XElement memDoc = null;
                    memDoc = curMem.Elements("MemberMemberTypeGroup").FirstOrDefault(src => (src.Attribute("MemberTypeId").Value == "1004"));

                    if (memDoc != null)
                    {
                        var tmpTypeDocList = memDoc.Elements("MemberTypeDocumentGroup");
                        foreach (var elm in docEl)
                        {

                            // The key is the pair of TemplateId children valued "90" and "1001".
                            // Either one missing throws, for the source element and for every
                            // existing entry compared against it.
                            var tempId = elm.Elements("TemplateId").FirstOrDefault(t => (t.Attribute("Value").Value == "90")).Attribute("Value").Value;
                            var bidderStatus = elm.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;

                            var tempList = tmpTypeDocList.ToArray();
                            foreach (var elm1 in tempList)
                            {
                                var tempId1 = elm1.Elements("TemplateId").FirstOrDefault(t => (t.Attribute("Value").Value == "90")).Attribute("Value").Value;
                                var bidderStatus1 = elm1.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;
                                // An entry is dropped only when both parts of the key agree with
                                // the incoming Doc element.
                                if (tempId == tempId1 && bidderStatus == bidderStatus1)
                                {
                                    elm1.Remove();

                                }

                            }
                            memDoc.Add(elm);
                        }
                    }

                    // The XPath embeds memberId between single quotes, so only this member's own
                    // bidder-condition groups under its 1004 group are taken.
                    var bidderCondElms = dataDoc.XPathSelectElements($"//Member[@Id='{memberId}']/MemberMemberTypeGroup[@MemberTypeId='1004']/MemberTypeBidderConditionGroup");

                    XElement cCond = null;
                    cCond = curMem.Elements("MemberMemberTypeGroup").FirstOrDefault(src => (src.Attribute("MemberTypeId").Value == "1004"));

                    if (cCond != null)
                    {
                        var cCondElms = cCond.Elements("MemberTypeBidderConditionGroup");
                        foreach (var elm in bidderCondElms)
                        {
                            // Bidder conditions are keyed by the TemplateId children valued "1001"
                            // and "1021".
                            var bidderStatus = elm.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;
                            var conTypeId = elm.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1021")).Attribute("Value").Value;

                            // The existing entries come from MemberTypeBidderConditionGroup, the
                            // same element name as the source, so like entries replace like.
                            var tempList = cCondElms.ToArray();
                            foreach (var elm1 in tempList)
                            {
                                var bidderStatus1 = elm1.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;
                                var conTypeId1 = elm1.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1021")).Attribute("Value").Value;
                                if (bidderStatus == bidderStatus1 && conTypeId == conTypeId1)
                                {
                                    elm1.Remove();

                                }

                            }
                            cCond.Add(elm);
                        }
                    }

                    var bidderFillSettingElms = dataDoc.XPathSelectElements($"//Member[@Id='{memberId}']/MemberMemberTypeGroup[@MemberTypeId='1004']/BidderFillSettingGroup");

                    XElement cFill = null;
                    cFill = curMem.Elements("MemberMemberTypeGroup").FirstOrDefault(src => (src.Attribute("MemberTypeId").Value == "1004"));

                    if (cFill != null)
                    {
                        // Fill settings are compared against the group's MemberTypeDocumentGroup
                        // children, not against BidderFillSettingGroup elements.
                        var cFillElms = cFill.Elements("MemberTypeDocumentGroup");
                        foreach (var elm in bidderFillSettingElms)
                        {
                            var bidderStatus = elm.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;
                            // The fill-setting key pairs TemplateId values "1001" and "1010".
                            var conTypeId = elm.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1010")).Attribute("Value").Value;
                            var tempList = cFillElms.ToArray();
                            foreach (var elm1 in tempList)
                            {
                                var bidderStatus1 = elm1.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;
                                var conTypeId1 = elm1.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1010")).Attribute("Value").Value;
                                if (bidderStatus == bidderStatus1 && conTypeId == conTypeId1)
                                {
                                    elm1.Remove();

                                }

                            }
                            cFill.Add(elm);
                        }
                    }

                    // Audit info is read from MemberOperateSetting/CommonAuditInfo under the
                    // member's 1004 group in the data file.
                    var auditInfoElms = dataDoc.XPathSelectElements($"//Member[@Id='{memberId}']/MemberMemberTypeGroup[@MemberTypeId='1004']/MemberOperateSetting/CommonAuditInfo");

                    XElement cAudit = null;
                    cAudit = curMem.Elements("MemberMemberTypeGroup").FirstOrDefault(src => (src.Attribute("MemberTypeId").Value == "1004"));

                    // When the member has no 1004 group, a new namespaced MemberOperateSetting
                    // element is created and attached to the member. The merge then proceeds
                    // against that element.
                    if (cAudit == null)
                    {
                        cAudit = XElement.Parse(@"<MemberOperateSetting xmlns=""http://www.w3.org/2009/XMLSchema"">
                      <CommonAuditInfo />
                    </MemberOperateSetting>");
                        curMem.Add(cAudit);
                    }

                    // A newly created element has no MemberTypeDocumentGroup children, so every
                    // incoming audit element is simply appended.
                    var cAuditElms = cAudit.Elements("MemberTypeDocumentGroup");
                    foreach (var elm in auditInfoElms)
                    {
                        var tempId = elm.Elements("TemplateId").FirstOrDefault(t => (t.Attribute("Value").Value == "90")).Attribute("Value").Value;
                        var bidderStatus = elm.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;
                        var tempList = cAuditElms.ToArray();
                        foreach (var elm1 in tempList)
                        {
                            var tempId1 = elm1.Elements("TemplateId").FirstOrDefault(t => (t.Attribute("Value").Value == "90")).Attribute("Value").Value;
                            var bidderStatus1 = elm1.Elements("TemplateId").FirstOrDefault(src => (src.Attribute("Value").Value == "1001")).Attribute("Value").Value;
                            // The audit key is the pair of TemplateId values "90" and "1001", the
                            // same key used for Doc elements.
                            if (tempId == tempId1 && bidderStatus == bidderStatus1)
                            {
                                elm1.Remove();
                            }
                        }
                        cAudit.Add(elm);
                    }

                }
            }
            // The target path is overwritten in one step. An exception in any earlier pass skips
            // this line and leaves the file as it was.
            targetDoc.Save(targetPath);
        }
    }
}
