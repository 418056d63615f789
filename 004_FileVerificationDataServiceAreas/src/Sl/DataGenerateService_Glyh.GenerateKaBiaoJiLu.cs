/*
 * Copies a source XML file to a temp file for the project, then fills each Table1 row carrying an
 * f_zbdwdm attribute with the bid amount of the first project whose number matches, and saves the
 * copy.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Linq;
using System.Xml;

namespace FileVerification.DataService.Areas.Sl
{
    public partial class DataGenerateService_Glyh : IDataGenerateService
    {
        /// <summary>
        /// 生成开标记录
        /// </summary>
        private void GenerateKaBiaoJiLu(BidderFileInfo fileInfo, string sourceFilePath)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "/Temp/kbjl_" + fileInfo.ProjectID + ".xml";
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            // Overwrite is on, so a rerun for the same ProjectID replaces the earlier copy.
            System.IO.File.Copy(sourceFilePath, path, true);
            XmlDocument document = new XmlDocument();
            document.Load(path);
            var bjzNodes = document.SelectNodes("/tempRoot/Table1");
            foreach (XmlNode node in bjzNodes)
            {
                XmlAttribute codeAttrib = node.Attributes["f_zbdwdm"];
                if (codeAttrib != null)
                {
                    // With no matching project, FirstOrDefault yields BidAmount's default value.
                    XmlHelper.WriteNodeValue(node, fileInfo.ProjectInfoList.Where(p => p.ProjectNumber == codeAttrib.Value).Select(a => a.BidAmount).FirstOrDefault());
                }
            }
            // Only the temp copy changes.
            document.Save(path);
        }
    }
}
