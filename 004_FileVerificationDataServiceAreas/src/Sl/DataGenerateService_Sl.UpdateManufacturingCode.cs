/*
 * Copies a project's DataXml.xml into TemplateTZ\res under the application base directory, fills
 * every BaseData node that has a code attribute with the matching ProjectInfoList value, sets the
 * root d_time attribute to the manufacturingCode argument and saves the copy. It also reads logo
 * text from a template XML, returning an empty string when no file or node is found.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using LiteDB;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace FileVerification.DataService.Areas.Sl
{
    public partial class DataGenerateService_Sl : IDataGenerateService
    {
        private void UpdateManufacturingCodeto(BidderFileInfo selectedBidder,string s_file,string manufacturingCode) 
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + @"TemplateTZ\res\" + selectedBidder.ProjectID + @"DataXml.xml";

            // The target folder is created first so the copy cannot fail on a missing directory.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            // s_file is joined to the file name with no separator, and overwrite is on, so an
            // earlier copy is replaced.
            File.Copy(s_file + @"DataXml.xml", path, true);
            XmlDocument docXml = new XmlDocument();
            docXml.Load(path);
            var nodes = docXml.SelectNodes("//BaseData");
            foreach (XmlNode node in nodes)
            {
                var manufacturingCodeInNode = node.Attributes["code"];
                if (manufacturingCodeInNode != null)
                {
                    // With duplicate keys, the first matching entry is written.
                    XmlHelper.WriteNodeValue(node, selectedBidder.ProjectInfoList.Where(x=>x.Key== manufacturingCodeInNode.Value).Select(x=>x.Value).FirstOrDefault());
                }
            }
            //文件生成时间
            docXml.DocumentElement.SetAttribute("d_time", manufacturingCode);
            docXml.Save(path);
        }

        /// <summary>
        /// 读取模板logo数据: 先取工程输出目录下的 v2.5.0 模板, 没有时取 templateXmlPath
        /// </summary>
        private string GetXmlBase64ByLogo(BidderFileInfo bidderFileInfo, string temXmlPath, ThreadSafeObservableCollection<ValidateInfo> validInfoList, System.Xml.Linq.XElement xElementConfig, string templateXmlPath)
        {
            // temXmlPath wins when it exists; otherwise templateXmlPath is checked below.
            string path = File.Exists(temXmlPath) ? temXmlPath : templateXmlPath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }
            var doc = new XmlDocument();
            doc.Load(path);
            // A missing logo node yields an empty string.
            return doc.SelectSingleNode(ConstField.ConstZyLogoNodePath)?.InnerText ?? string.Empty;
        }
    }
}
