/*
 * Fills XML for a bid file check: one method builds a Detail element from a group of text fields,
 * the other copies a template XML into a per-project folder and fills its N_ZGYS nodes. Both write
 * through XmlHelper. The Detail node is returned unattached, so the caller must place it in the
 * document. The template is edited only in its copy, and the copy is saved back to disk.
 */
using System;
using System.Linq;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Xml;
using FileVerification.Common;
using System.IO;
using FileVerification.EnvironmentUtil;
using LiteDB;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.RalvaDexNormalZgys
{
    public partial class DataGenerateService_RalvaDexNormalZgys : IDataGenerateService
    {
        /// <summary>
        /// Makes a Detail element with id (jgid as text) and jgCode (from GetJGCode). It then
        /// appends five property children in a fixed order: BMMC, SL, ZJ, XJ, BZ. Each child
        /// carries its name and value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlNode CreateDetailNode(XmlDocument xmlDoc, string modelString, string bmmc, int jgid, string sl, string zj, string xj, string bz)
        {
            var xmlNode = xmlDoc.CreateElement("Detail");
            string value = CheckAndGenerateUtil.GetJGCode(jgid);
            XmlHelper.WriteAttribute(xmlDoc, jgid.ToString(), xmlNode, "id");

            XmlHelper.WriteAttribute(xmlDoc, value, xmlNode, "jgCode");

            var sub_xmlNode = xmlDoc.CreateElement("property");

            // num is the position of each property, from 1 for BMMC to 5 for BZ. It is raised
            // before each new element so diffgr:id runs in sequence; for example, ZJ gets "3".
            int num = 1;
            XmlHelper.WriteAttribute(xmlDoc, num.ToString(), sub_xmlNode, "diffgr:id");
            // rowOrder is modelString plus a fixed suffix for each property; for example,
            // modelString "M" gives "M_x0031_" for BMMC.
            XmlHelper.WriteAttribute(xmlDoc, modelString + "_x0031_", sub_xmlNode, "msdata:rowOrder");
            XmlHelper.WriteAttribute(xmlDoc, "BMMC", sub_xmlNode, "name");
            XmlHelper.WriteNodeValue(sub_xmlNode, bmmc);
            xmlNode.AppendChild(sub_xmlNode);

            num++;
            sub_xmlNode = xmlDoc.CreateElement("property");
            XmlHelper.WriteAttribute(xmlDoc, num.ToString(), sub_xmlNode, "diffgr:id");
            XmlHelper.WriteAttribute(xmlDoc, modelString + "_x0032_", sub_xmlNode, "msdata:rowOrder");
            XmlHelper.WriteAttribute(xmlDoc, "SL", sub_xmlNode, "name");
            XmlHelper.WriteNodeValue(sub_xmlNode, sl);
            xmlNode.AppendChild(sub_xmlNode);

            num++;
            sub_xmlNode = xmlDoc.CreateElement("property");
            XmlHelper.WriteAttribute(xmlDoc, num.ToString(), sub_xmlNode, "diffgr:id");
            XmlHelper.WriteAttribute(xmlDoc, modelString + "_x0033_", sub_xmlNode, "msdata:rowOrder");
            XmlHelper.WriteAttribute(xmlDoc, "ZJ", sub_xmlNode, "name");
            XmlHelper.WriteNodeValue(sub_xmlNode, zj);
            xmlNode.AppendChild(sub_xmlNode);

            num++;
            sub_xmlNode = xmlDoc.CreateElement("property");
            XmlHelper.WriteAttribute(xmlDoc, num.ToString(), sub_xmlNode, "diffgr:id");
            XmlHelper.WriteAttribute(xmlDoc, modelString + "_x0034_", sub_xmlNode, "msdata:rowOrder");
            XmlHelper.WriteAttribute(xmlDoc, "XJ", sub_xmlNode, "name");
            XmlHelper.WriteNodeValue(sub_xmlNode, xj);
            xmlNode.AppendChild(sub_xmlNode);

            num++;
            sub_xmlNode = xmlDoc.CreateElement("property");
            XmlHelper.WriteAttribute(xmlDoc, num.ToString(), sub_xmlNode, "diffgr:id");
            XmlHelper.WriteAttribute(xmlDoc, modelString + "_x0035_", sub_xmlNode, "msdata:rowOrder");
            XmlHelper.WriteAttribute(xmlDoc, "BZ", sub_xmlNode, "name");
            XmlHelper.WriteNodeValue(sub_xmlNode, bz);
            xmlNode.AppendChild(sub_xmlNode);

            return xmlNode;
        }

        /// <summary>
        /// Copies fjzbgys-sj-0.xml from filePath into App_Data under the project's ID and fills
        /// that copy from ProjectInfoList. Overwrite is on, so a rerun replaces an earlier filled
        /// copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillProjectInfo(BidderFileInfo bidderFileInfoItem, string filePath)
        {
            var targetPath = AppDomain.CurrentDomain.BaseDirectory + @"App_Data\" + bidderFileInfoItem.ProjectID + @"\fjzbgys-sj-0.xml";

            // File.Copy does not create folders, so the project folder is made first;
            // CreateDirectory does nothing if it already exists.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(targetPath));
            File.Copy(filePath + @"\fjzbgys-sj-0.xml", targetPath, true);

            XmlDocument sjXmlDoc = new XmlDocument();

            sjXmlDoc.Load(targetPath);

            // The // path matches N_ZGYS elements at any depth.
            var xmlNodeList = sjXmlDoc.SelectNodes(@"//N_ZGYS");

            foreach (XmlNode xmlNode in xmlNodeList)
            {
                var codeAttrib = xmlNode.Attributes[@"fj_code"];
                // Nodes without an fj_code attribute are left as they are.
                if (codeAttrib != null)
                {
                    // Takes the Content of the first ProjectInfoList entry that CompareByAttrib
                    // matches to this node's fj_code.
                    var jsonContent = bidderFileInfoItem.ProjectInfoList.Where(djz => XmlHelper.CompareByAttrib(codeAttrib, djz)).Select(djc => djc.Content).FirstOrDefault();
                    XmlHelper.WriteNodeValue(xmlNode, jsonContent);
                }
            }

            // Only the copy is saved; the source file under filePath is not changed.
            sjXmlDoc.Save(targetPath);
        }
    }
}
