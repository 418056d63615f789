using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using Xunit;

namespace FileVerification.Tests.CustomTemplate
{
    // The editor's 预览 (TemplateEditViewModel.TemplatePreview) saves a package as SaveTemplateFile does and creates a
    // project from it (ProjectFileManager.CreateTenderFileWithFile), whose BidderFileInfo Mono can't load: this follows
    // the same steps up to it, from a template with two chapters (one nested) and a field.
    public class TemplatePreviewTests
    {
        [Fact]
        public void PreviewPackageGivesTheProjectItsChaptersAsDocuments()
        {
            DataServiceIoc.InitDataService();
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // See ProjectRoundTripTests: under Mono xunit's base folder lacks its closing separator.
            foreach (string f in baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? new string[0] : Directory.GetFiles(Path.Combine(baseDir, "7z64")))
            {
                FileHelper.FileCopy(f, baseDir + "7z64/" + Path.GetFileName(f));
            }
            string name = "Preview" + Guid.NewGuid().ToString("N");
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // The template folder as the editor leaves it: chapters as 004's SaveChapter writes them, a field, the document.
            var config = XElement.Load(baseDir + "/Template/bill_config.xml");
            config.Element("WordInfo").Element("Chapters").Add(
                new XElement("Chapter", new XAttribute("Idx", "1"), new XAttribute("Name", "投标函"), new XAttribute("BookMark", "Template投标函"),
                    new XAttribute("DocumentUrl", name + ".docx"), new XAttribute("IsBuildBookMark", "true"), new XAttribute("ContainwordFieldName", "gcmc"),
                    new XElement("Chapters", new XElement("Chapter", new XAttribute("Idx", "2"), new XAttribute("ParentIdx", "1"), new XAttribute("Name", "报价"),
                        new XAttribute("BookMark", "Template报价"), new XAttribute("DocumentUrl", name + ".docx"), new XAttribute("ContainwordFieldName", "")))));
            config.Save(dir + @"\bill_config.xml");
            TemplateManager.SaveField(dir + @"\bill_config.xml", new[] { new ValidateInfo { Id = "f1", Name = "工程名称", Type = "Text", WordFieldName = "gcmc" } });
            File.WriteAllText(Path.Combine(dir, name + ".docx"), "正文");

            // SaveTemplateFile(false, tempFileName): config.xml beside it, then the folder zipped.
            TemplateManager.SaveProjectConfig(dir, name, "1.0");
            string package = Path.Combine(Path.GetTempPath(), "Demo" + Guid.NewGuid() + ".bill");
            ZipHelper.ZipFiles(dir, package, true, true);

            // CreateTenderFileWithFile: the package unpacked, its config read, the folder copied into the project.
            ConfigInfoManager.PrepareFileTemplateFile(name, package);
            XElement projectConfig = ConfigInfoManager.GetConfigXml(name);
            Assert.Equal(name, XmlHelper.GetXmlAttributeValue(projectConfig, Consts.XML_ATRRIBUTE_CONFIGNAME));
            // GetWordTemplateConfigList reads each TemplateInfo's Templates/doc that has a markName, and their own Templates.
            var doc = projectConfig.Element("TemplateInfo").Element("Templates").Elements("doc").Single();
            Assert.Equal(new[] { "Template投标函", "投标函", name + ".docx", "true", "gcmc" },
                new[] { "markName", "name", "documenturl", "IsBuildBookMark", "containwordfieldName" }.Select(a => (string)doc.Attribute(a)));
            var child = doc.Element("Templates").Elements("doc").Single();
            Assert.Equal(new[] { "Template报价", "1" }, new[] { (string)child.Attribute("markName"), (string)child.Attribute("parentIdx") });
            string projectId = Guid.NewGuid().ToString();
            ConfigInfoManager.CopyFilesFormTemplate(projectId, name);
            // The preview opens the first document's file in the project folder.
            Assert.Equal("正文", File.ReadAllText(baseDir + @"Projects\" + projectId + @"\" + (string)doc.Attribute("documenturl")));
        }
    }
}
