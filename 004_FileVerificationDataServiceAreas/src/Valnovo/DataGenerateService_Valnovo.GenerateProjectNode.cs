/*
 * Builds XML cell trees and fills a bidder's file with project values. GenerateProjectNode returns
 * a parent cell holding a column number, a 指标代码 derived from it, and five child cells. Each child
 * gets a Col from 1 to 5, a 标段 of str plus a table suffix, a 指标名称, and one passed value as text.
 * ModifyBidderFileValue copies an uploaded file into an ImportManager folder, writes matching
 * values into its visible coded cells, and saves the copy. The two methods share no state.
 */
using System;
using System.Linq;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.Common;
using System.IO;
using System.Xml;

namespace FileVerification.DataService.Areas.Valnovo
{
    public partial class DataGenerateService_Valnovo : IDataGenerateService
    {
        private XmlNode GenerateProjectNode(XmlDocument doc, string str, string BIDSEC_CODE, int vv, string PRJNAM, string OWNER, string BIDDATE, string BIDVAL)
        {
            XmlNode firstBranch = doc.CreateElement("cell");
            // The same vv supplies both the parent's Col and, through GetJGCode, its 指标代码.
            string code = CheckAndGenerateUtil.GetJGCode(vv);
            XmlHelper.WriteAttribute(doc, vv.ToString(), firstBranch, "Col");
            XmlHelper.WriteAttribute(doc, code, firstBranch, "指标代码");
            XmlNode firstSecondBranch = doc.CreateElement("cell");
            // index is raised after each append, so the children get Col 1 through 5 in order; a
            // new child needs its own increment.
            int index = 1;
            XmlHelper.WriteAttribute(doc, index.ToString(), firstSecondBranch, "Col");
            XmlHelper.WriteAttribute(doc, str + ErrorTables.表4_批量价格, firstSecondBranch, "标段");
            XmlHelper.WriteAttribute(doc, ErrorTables.标段名称, firstSecondBranch, "指标名称");
            XmlHelper.WriteNodeValue(firstSecondBranch, BIDSEC_CODE);
            firstBranch.AppendChild(firstSecondBranch);
            index++;
            // A new element is created for each child, because appending the same node again would
            // move it rather than add a second cell.
            firstSecondBranch = doc.CreateElement("cell");
            XmlHelper.WriteAttribute(doc, index.ToString(), firstSecondBranch, "Col");
            XmlHelper.WriteAttribute(doc, str + ErrorTables.表5_人工花费, firstSecondBranch, "标段");
            XmlHelper.WriteAttribute(doc, "建设项目名称", firstSecondBranch, "指标名称");
            XmlHelper.WriteNodeValue(firstSecondBranch, PRJNAM);
            firstBranch.AppendChild(firstSecondBranch);
            index++;
            firstSecondBranch = doc.CreateElement("cell");
            XmlHelper.WriteAttribute(doc, index.ToString(), firstSecondBranch, "Col");
            XmlHelper.WriteAttribute(doc, str + ErrorTables.表5_甲供材料, firstSecondBranch, "标段");
            XmlHelper.WriteAttribute(doc, "业主单位", firstSecondBranch, "指标名称");
            XmlHelper.WriteNodeValue(firstSecondBranch, OWNER);
            firstBranch.AppendChild(firstSecondBranch);
            index++;
            firstSecondBranch = doc.CreateElement("cell");
            XmlHelper.WriteAttribute(doc, index.ToString(), firstSecondBranch, "Col");
            XmlHelper.WriteAttribute(doc, str + ErrorTables.表6_工程排水费, firstSecondBranch, "标段");
            XmlHelper.WriteAttribute(doc, "投标报价", firstSecondBranch, "指标名称");
            XmlHelper.WriteNodeValue(firstSecondBranch, BIDVAL);
            firstBranch.AppendChild(firstSecondBranch);
            index++;
            firstSecondBranch = doc.CreateElement("cell");
            XmlHelper.WriteAttribute(doc, index.ToString(), firstSecondBranch, "Col");
            XmlHelper.WriteAttribute(doc, str + ErrorTables.表6_工程排涝费, firstSecondBranch, "标段");
            XmlHelper.WriteAttribute(doc, "开标时间", firstSecondBranch, "指标名称");
            XmlHelper.WriteNodeValue(firstSecondBranch, BIDDATE);
            firstBranch.AppendChild(firstSecondBranch);
            return firstBranch;
        }

        private void ModifyBidderFileValue(BidderFileInfo bidderFileInfo, string uploadFilePath)
        {
            // The target path is the base directory, then ImportManager, then ProjectID with the
            // same suffix as the source file, for example ImportManager\42 plus that suffix.
            string generateFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\ImportManager\\" + bidderFileInfo.ProjectID + ErrorTables.表4_批量价格;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(generateFilePath));
            // Overwrite is on, so each run for the same project replaces the earlier copy.
            File.Copy(uploadFilePath + ErrorTables.表4_批量价格, generateFilePath, true);
            XmlDocument doc = new XmlDocument();
            doc.Load(generateFilePath);
            // Only cells whose xVisible attribute is exactly 'true' are edited.
            var titleNodeList = doc.SelectNodes("//cell[@xVisible='true']");
            foreach (XmlNode item in titleNodeList)
            {
                var code = item.Attributes["指标代码"];
                if (code == null) continue;
                // The key joins OuterIndex and InnerIndex with an underscore, so 2 and 3 give
                // "2_3". When no entry matches, value is null; when an entry matches, its
                // dictionary must hold that key or the lookup throws.
                var value = bidderFileInfo.ProjectInfoList.Where(t => t.OuterIndex + "_" + t.InnerIndex == code.Value)
                    .Select(t => t.TorveLorColValueDic[t.OuterIndex + "_" + t.InnerIndex]).FirstOrDefault();
                XmlHelper.WriteNodeValue(item, value);
            }
            // Only the copy is saved; the uploaded file stays as it was.
            doc.Save(generateFilePath);
        }



    }
}
