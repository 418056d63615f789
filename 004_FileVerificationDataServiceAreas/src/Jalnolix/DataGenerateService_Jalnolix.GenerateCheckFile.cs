/*
 * Copies the 清标.xml template into a per-ProjectID folder under the application base directory,
 * writes each selected 清单 node's matching ProjectUnit, and saves the copy.
 */
using System;
using System.Linq;
namespace FileVerification.DataService.Areas.Jalnolix
{
    public partial class DataGenerateService_Jalnolix : FileVerification.IDataService.IDataGenerateService
    {
        private void GenerateCheckFile(FileVerification.Model.BidderFileInfo bidderInfo, String qualificationFileDirectory)
        {
            var targetFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\" + bidderInfo.ProjectID + "\\" + "清标.xml";
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(targetFilePath));
            // The source directory is joined without a separator, so it must end with one;
            // overwrite lets reruns replace the copy.
            System.IO.File.Copy(qualificationFileDirectory + "清标.xml", targetFilePath, true);
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(targetFilePath);
            // Only 清单 nodes that have 编码 and a non-empty 单位变化 are selected.
            System.Xml.XmlNodeList nodlst = xmlDoc.SelectNodes("//清单[@编码 and @单位变化 and @单位变化!='']");
            foreach (System.Xml.XmlNode nod in nodlst)
            {
                var codeAttrib = nod.Attributes["编码"];
                if (codeAttrib != null)
                {
                    // The first matching ProjectCode wins; no match yields the default value.
                    var projctCodeInfo = bidderInfo.ProjectInfoList.Where(o => o.ProjectCode == codeAttrib.Value).Select(o => o.ProjectUnit).FirstOrDefault();
                    FileVerification.Common.XmlHelper.WriteNodeValue(nod, projctCodeInfo);
                }
            }
            xmlDoc.Save(targetFilePath);
        }
    }
}
