/*
 * Copies a tender XML to a per-project Temp file, fills each coded namecodebyhand element with its
 * project number, stamps the root with the office version and saves the copy.
 */
using System;
using System.Linq;
using FileVerification.Model;
using FileVerification.IDataService;
using System.Xml;
using FileVerification.Common;
using System.IO;

namespace FileVerification.DataService.Areas.Ralvadex
{   /// <summary>
    /// 针对福建招标文件生成器，修复的数据层功能
    /// </summary>
    public partial class DataGenerateService_Ralvadex : IDataGenerateService
    {
        /// <summary>
        /// Overwrites a per-project copy, under Temp, of the tender XML generation has just saved,
        /// so that file is never modified.
        /// </summary>
        void fixProjectNumber(BidderFileInfo b, string tenderFilePath, string textOfficeVersion)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\" + b.ProjectID + ".xml";

            // File.Copy needs the Temp folder to exist, and this call does nothing when it already
            // does.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            // Overwriting lets a repeat run for the same ProjectID replace the earlier copy.
            File.Copy(tenderFilePath, filePath, true);

            XmlDocument xd = new XmlDocument();
            xd.Load(filePath);

            foreach (XmlNode node in xd.SelectNodes("//namecodebyhand"))
            {
                var attrCode = node.Attributes["code"];
                if (attrCode != null)
                {
                    // If several entries share the code, the first one's number is written; if
                    // none match, null is passed.
                    XmlHelper.WriteNodeValue(node, b.ProjectInfoList.Where(o => o.ProjectCode == attrCode.Value).Select(o => o.ProjectNumber).FirstOrDefault());
                }
            }
            xd.DocumentElement.SetAttribute("textOfficeVersion", textOfficeVersion);
            xd.Save(filePath);
        }

    }
}
