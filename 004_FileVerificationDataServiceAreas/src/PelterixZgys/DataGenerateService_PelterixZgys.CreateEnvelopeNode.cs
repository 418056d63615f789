/*
 * Builds the identity envelope for one bidder's XML data document, and prepares a per-project copy
 * of the logo file with package numbers filled in. CreateEnvelopeNode creates an envelope element
 * tagged with the envelope number and the code derived from it. It then adds five numbered record
 * children: individual name, enterprise name, organizational code, legal person and project name.
 * The node is returned detached, so the caller must append it into the same xmlDocument.
 * UpdateLogoFile copies Logo.xml into a temp folder for the project and fills its ID-tagged
 * elements from the bidder's project list.
 */
#pragma warning disable
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.PelterixZgys
{
    public partial class DataGenerateService_PelterixZgys : IDataGenerateService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlNode CreateEnvelopeNode(XmlDocument xmlDocument, string preSegment, string individualName, int EnvelopeTag, string enterpriseName, string organizationalCode, string legalPerson, string bidProjectName)
        {
            // Created but not attached; the caller decides where the envelope goes.
            XmlNode node32 = xmlDocument.CreateElement(SegmentCodes.RecordEnvelopeCode);
            string jgCode = CheckAndGenerateUtil.GetJGCode(EnvelopeTag);//机构代码
            XmlHelper.WriteAttribute(xmlDocument, EnvelopeTag.ToString(), node32, SegmentConstants.EnvelopeTag);
            XmlHelper.WriteAttribute(xmlDocument, jgCode, node32, SegmentConstants.JGCode);

            // RecordTag numbers follow append order, so the records are tagged 1 to 5; reordering
            // the blocks below renumbers them.
            int index = 1;

            XmlNode node33 = xmlDocument.CreateElement(SegmentCodes.RecordCode);
            XmlHelper.WriteAttribute(xmlDocument, index.ToString(), node33, SegmentConstants.RecordTag);
            // The key is preSegment joined to the meta code, so the same field under different
            // prefixes gets distinct keys.
            XmlHelper.WriteAttribute(xmlDocument, preSegment + SegmentCodes.PersonalNameMetaCode, node33, SegmentConstants.RecordKey);
            XmlHelper.WriteAttribute(xmlDocument, SegmentCodes.PersonalNameCode, node33, SegmentConstants.RecordType);
            XmlHelper.WriteNodeValue(node33, individualName);
            node32.AppendChild(node33);

            index++;
            // node33 is reassigned to a new element each time, so the records already appended
            // stay unchanged.
            node33 = xmlDocument.CreateElement(SegmentCodes.RecordCode);
            XmlHelper.WriteAttribute(xmlDocument, index.ToString(), node33, SegmentConstants.RecordTag);
            XmlHelper.WriteAttribute(xmlDocument, preSegment + SegmentCodes.EntRegNameMetaCode, node33, SegmentConstants.RecordKey);
            XmlHelper.WriteAttribute(xmlDocument, SegmentCodes.EntCNNameCode, node33, SegmentConstants.RecordType);
            XmlHelper.WriteNodeValue(node33, enterpriseName);
            node32.AppendChild(node33);

            index++;
            node33 = xmlDocument.CreateElement(SegmentCodes.RecordCode);
            XmlHelper.WriteAttribute(xmlDocument, index.ToString(), node33, SegmentConstants.RecordTag);
            XmlHelper.WriteAttribute(xmlDocument, preSegment + SegmentCodes.CredCodeMetaCode, node33, SegmentConstants.RecordKey);
            XmlHelper.WriteAttribute(xmlDocument, SegmentCodes.RegCodeCode, node33, SegmentConstants.RecordType);
            XmlHelper.WriteNodeValue(node33, organizationalCode);
            node32.AppendChild(node33);

            index++;
            node33 = xmlDocument.CreateElement(SegmentCodes.RecordCode);
            XmlHelper.WriteAttribute(xmlDocument, index.ToString(), node33, SegmentConstants.RecordTag);
            XmlHelper.WriteAttribute(xmlDocument, preSegment + SegmentCodes.FrNameMetaCode, node33, SegmentConstants.RecordKey);
            XmlHelper.WriteAttribute(xmlDocument, SegmentCodes.FrNameCode, node33, SegmentConstants.RecordType);
            XmlHelper.WriteNodeValue(node33, legalPerson);
            node32.AppendChild(node33);

            index++;
            node33 = xmlDocument.CreateElement(SegmentCodes.RecordCode);
            XmlHelper.WriteAttribute(xmlDocument, index.ToString(), node33, SegmentConstants.RecordTag);
            XmlHelper.WriteAttribute(xmlDocument, preSegment + SegmentCodes.PrjNameMetaCode, node33, SegmentConstants.RecordKey);
            XmlHelper.WriteAttribute(xmlDocument, SegmentCodes.PrjNameCode, node33, SegmentConstants.RecordType);
            XmlHelper.WriteNodeValue(node33, bidProjectName);
            node32.AppendChild(node33);
            // The envelope now holds exactly five record children.
            return node32;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLogoFile(BidderFileInfo bidder, string xmlFilePath)
        {
            // For example, ProjectID "P1" gives BaseDirectory + Temp\P1\DataFile\Logo.xml, built
            // with Windows backslash separators.
            string newFilePath = AppDomain.CurrentDomain.BaseDirectory
                            + @"Temp\" + bidder.ProjectID
                            + @"\DataFile\Logo.xml";

            // File.Copy does not create folders, so the target directory must exist first;
            // CreateDirectory does nothing if it already does.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(newFilePath));
            // Overwrite is true, so a rerun replaces the earlier copy; only the copy is edited,
            // never the source under xmlFilePath.
            File.Copy(xmlFilePath + @"\DataFile\Logo.xml", newFilePath, true);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(newFilePath);
            // Selects SingleElement children of the GCZCBDEV root element.
            XmlNodeList selList = xmlDoc.SelectNodes("GCZCBDEV/SingleElement");

            foreach (XmlNode node in selList)
            {
                var aid = node.Attributes["ID"];
                // Elements without an ID attribute are left as they are.
                if (aid != null)
                {
                    // Takes the first project whose ID equals the attribute; if none matches,
                    // FirstOrDefault passes null.
                    XmlHelper.WriteNodeValue(node, bidder.ProjectInfoList.Where(i => i.ID == aid.Value)
                        .Select(i => i.PackageNumber).FirstOrDefault());
                }
            }

            // Saves the edits over the temp copy.
            xmlDoc.Save(newFilePath);
        }
    }
}
