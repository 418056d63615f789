/*
 * Fills a project-info XML from a template by copying the template beside the application as
 * ProjectID.xml, writing into the root file element the value of the project-info entry whose Code
 * equals that element's name attribute, then saving the copy.
 */
using System;
using FileVerification.Model;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using FileVerification.Common;
using Newtonsoft.Json;
using System.Linq;
using System.Security.Policy;

using System.Runtime.CompilerServices;



namespace FileVerification.DataService.Areas.KcSj
{
    using FileVerification.IDataService;

    public partial class DataGenerateService_KcSj : IDataGenerateService
    {


        private void FillProjectInfoXml(BidderFileInfo data, string templatePath)
        {
            var xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\" + data.ProjectID + ".xml";
            // Passing true overwrites an earlier copy for the same project.
            File.Copy(templatePath, xmlFilePath, true);
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlFilePath);
            // The absolute path /file matches only a root element named file, so the loop runs at
            // most once.
            var fileNode = xmlDoc.SelectNodes("/file");
            foreach (XmlNode node in fileNode)
            {
                var codeAttrib = node.Attributes["name"];
                if (codeAttrib != null)
                {

                    // If no entry's Code matches, FirstOrDefault yields null, which is still
                    // passed on.
                    string value = (from p in data.ProjectInfoList where p.Code == codeAttrib.Value
                                   select p.StringValue).FirstOrDefault();
                    XmlHelper.WriteNodeValue(node, value);
                }
            }
            xmlDoc.Save(xmlFilePath);

        }
    }
}
