/*
 * Places a generated XML file in an Upload folder under the application base directory, named
 * after the ProjectID. It then replaces each Project node's value with the project number whose
 * CheckCode matches that node's ProjectCode, and stamps the access code on the root before saving
 * over the copy.
 */
using System;
using System.Linq;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Xml;

namespace FileVerification.DataService.Areas.QuavoVel
{
    public partial class DataGenerateService_QuavoVel : IDataGenerateService
    {
        void 個別処理_ライフ(BidderFileInfo bidderInfo, string sourcePath, string checkCode)
        {
            var targetPath = System.AppDomain.CurrentDomain.BaseDirectory + "Upload/" + bidderInfo.ProjectID + ".xml";
            // Overwrite is true, so an existing upload for the same ProjectID is replaced. The
            // source is the XML file generation has just saved.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(targetPath));
            System.IO.File.Copy(sourcePath, targetPath, true);


            var xmldoc = new XmlDocument();
            xmldoc.Load(targetPath);
            foreach (XmlNode node in xmldoc.SelectNodes("//ProjectMetadata/Project"))
            {
                var code = node.Attributes["ProjectCode"];
                // Project nodes without a ProjectCode attribute keep their original value.
                if (code != null)
                {
                    // When no ProjectInfoList entry matches, FirstOrDefault yields null, and that
                    // null is what gets written.
                    XmlHelper.WriteNodeValue(node, bidderInfo.ProjectInfoList.Where(a => a.CheckCode == code.Value).Select(a => a.ProjectNO).FirstOrDefault());
                }
            }

            xmldoc.DocumentElement.SetAttribute("AccessCode", checkCode);
            xmldoc.Save(targetPath);

        }

    }
}
