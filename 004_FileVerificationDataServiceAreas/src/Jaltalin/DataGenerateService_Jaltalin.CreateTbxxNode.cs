/*
 * Builds and updates XML for tendering data. CreateTbxxNode returns a detached element that holds
 * five child elements, each carrying a running sequence number, a name made from xdsl plus a fixed
 * suffix, a second fixed attribute and one caller value as its text. AddProjectItemToXml copies a
 * template XML file into a per-project location under the application base directory. It then
 * fills matching nodes with project numbers taken from the bidder's ProjectInfoList and saves the
 * copy in place.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Runtime.CompilerServices;
using FileVerification.IDataService;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows;
using System.Net.Http;
using System.Transactions;
using FileVerification.EnvironmentUtil;

namespace FileVerification.DataService.Areas.Jaltalin
{
    /// <summary>
    /// 有形数据生成(5.8主系统接口版)
    /// </summary>
    public partial class DataGenerateService_Jaltalin : IDataGenerateService
    {
        #region 入围投标人的有形数据

        /// <summary>
        /// The caller must pass an xDoc that owns the result, because the element is created by
        /// xDoc but not appended anywhere; the caller decides where it goes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlNode CreateTbxxNode(XmlDocument xDoc, string xdsl, string xdlb, int c, string KSCode, string JSCode, string VesselsNumber, string allMoney)
        {
            XmlNode XmlTbxxNode = xDoc.CreateElement(iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(13082));
            // The element stores c as text in one attribute and the code that GetJGCode derives
            // from c in another.
            string JGcode = CheckAndGenerateUtil.GetJGCode(c);
            XmlHelper.WriteAttribute(xDoc, c.ToString(), XmlTbxxNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2314));
            XmlHelper.WriteAttribute(xDoc, JGcode, XmlTbxxNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2326));
            XmlNode XmlBidderNode = xDoc.CreateElement(iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2506));
            // The value of i is written before each child and then incremented, so the five
            // children are numbered 1, 2, 3, 4, 5 in the order they are appended.
            int i = 1;
            XmlHelper.WriteAttribute(xDoc, i.ToString(), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2480));
            // Each child's name attribute is xdsl followed by a different fixed suffix. The text
            // values follow in order: xdlb, KSCode, JSCode, VesselsNumber and allMoney.
            XmlHelper.WriteAttribute(xDoc, xdsl + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(23442), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2492));
            XmlHelper.WriteAttribute(xDoc, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(13130), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(10070));
            XmlHelper.WriteNodeValue(XmlBidderNode, xdlb);
            XmlTbxxNode.AppendChild(XmlBidderNode);
            i++;
            // The variable is reused for a fresh element, so the already appended child stays
            // unchanged in the tree.
            XmlBidderNode = xDoc.CreateElement(iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2506));
            XmlHelper.WriteAttribute(xDoc, i.ToString(), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2480));
            XmlHelper.WriteAttribute(xDoc, xdsl + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(23450), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2492));
            XmlHelper.WriteAttribute(xDoc, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(14582), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(10070));
            XmlHelper.WriteNodeValue(XmlBidderNode, KSCode);
            XmlTbxxNode.AppendChild(XmlBidderNode);
            i++;
            XmlBidderNode = xDoc.CreateElement(iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2506));
            XmlHelper.WriteAttribute(xDoc, i.ToString(), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2480));
            XmlHelper.WriteAttribute(xDoc, xdsl + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(23458), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2492));
            XmlHelper.WriteAttribute(xDoc, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(14618), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(10070));
            XmlHelper.WriteNodeValue(XmlBidderNode, JSCode);
            XmlTbxxNode.AppendChild(XmlBidderNode);
            i++;
            XmlBidderNode = xDoc.CreateElement(iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2506));
            XmlHelper.WriteAttribute(xDoc, i.ToString(), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2480));
            XmlHelper.WriteAttribute(xDoc, xdsl + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(38230), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2492));
            XmlHelper.WriteAttribute(xDoc, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(14660), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(10070));
            XmlHelper.WriteNodeValue(XmlBidderNode, VesselsNumber);
            XmlTbxxNode.AppendChild(XmlBidderNode);
            i++;
            XmlBidderNode = xDoc.CreateElement(iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2506));
            XmlHelper.WriteAttribute(xDoc, i.ToString(), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2480));
            XmlHelper.WriteAttribute(xDoc, xdsl + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(38524), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(2492));
            XmlHelper.WriteAttribute(xDoc, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(34444), XmlBidderNode, iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(10070));
            XmlHelper.WriteNodeValue(XmlBidderNode, allMoney);
            XmlTbxxNode.AppendChild(XmlBidderNode);

            // The children share one element name, so readers must tell them apart by sequence
            // number or name attribute.
            return XmlTbxxNode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddProjectItemToXml(BidderFileInfo _BidderFileInfo, string SourceXmlPath)
        {
            // Despite the variable name, this is the full destination file path. It is formed from
            // the base directory, a fixed segment, the ProjectID and the same suffix used on the
            // source path.
            string destFolder = AppDomain.CurrentDomain.BaseDirectory + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(8642) + _BidderFileInfo.ProjectID + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(38708);

            // Passing true overwrites a copy left by an earlier run, so each call starts again
            // from the source file.
            System.IO.File.Copy(SourceXmlPath + iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(38708), destFolder, true);

            XmlDocument xDoc = new XmlDocument();

            xDoc.Load(destFolder);

            // Every node matched by this XPath query is visited. Nodes without the code attribute
            // are left untouched.
            XmlNodeList xnList = xDoc.SelectNodes(iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(21722));

            foreach (XmlNode item in xnList)
            {
                XmlAttribute codeAttrib = item.Attributes[iAnwERRnQUPQ1Ygk4V.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(38730)];

                if (codeAttrib != null)
                {
                    // The first ProjectInfoList entry whose ProjectTypeCode equals the attribute
                    // value supplies the text. When no entry matches, FirstOrDefault passes null.
                    XmlHelper.WriteNodeValue(item, _BidderFileInfo.ProjectInfoList.Where(c => c.ProjectTypeCode == codeAttrib.Value).Select(c => c.ProjectNumber).FirstOrDefault());
                }
            }

            // Saving writes over the copied file at the same path, while the source file stays
            // unchanged.
            xDoc.Save(destFolder);
        }

        #endregion
    }
}
