using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.Business
{
    // A whole round trip (CreateTenderFile, SaveBidderFileInfo, OpenTenderProject) creates a BidderFileInfo, which
    // Mono can't load (see the README's test note); this follows the same steps up to it: the template package, the
    // project folder New fills, the fields read from its config, and the project archive saved and opened again.
    public class ProjectRoundTripTests
    {
        [Fact]
        public void TemplateFillsTheProjectFolderAndTheProjectArchiveOpensAgain()
        {
            DataServiceIoc.InitDataService();
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // xunit's AppDomain under Mono has no closing separator on its base folder, so ZipHelper looks for
            // <base>7z64\7za.exe beside bin/net48, not in bin/net48/7z64 where the build puts the stand-in.
            foreach (string f in baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? new string[0] : Directory.GetFiles(Path.Combine(baseDir, "7z64")))
            {
                FileHelper.FileCopy(f, baseDir + "7z64/" + Path.GetFileName(f));
            }
            // A tender template as the program finds it in TemplateConifg/<name>.zip: config.xml (template number, name,
            // one project field) and a word folder. This is not what the template editor (010) packs (bill_config.xml, see
            // the README's known faults).
            string template = "RoundTrip" + Guid.NewGuid().ToString("N");
            string src = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(src, "word"));
            File.WriteAllText(Path.Combine(src, "word", "a.txt"), "正文");
            new XElement("FileVerificationConfig", new XAttribute("模板号", "0"), new XAttribute("备标投标器模板号", template),
                new XElement("Project", new XAttribute("id", "page1"), new XElement("ProjectInfos", new XElement("Group",
                    new XElement("ProjectInfo", new XAttribute("id", "f1"), new XAttribute("name", "项目名称"), new XAttribute("defaultValue", "甲工程")))))
            ).Save(Path.Combine(src, "config.xml"));
            Directory.CreateDirectory(baseDir + "TemplateConifg");
            ZipHelper.ZipFiles(src, baseDir + "TemplateConifg/" + template + ".zip", true, true);

            // New (CreateTenderFile): the template is unpacked, read, and copied into the project folder.
            ConfigInfoManager.PrepareFileTemplateFile(template);
            XElement config = ConfigInfoManager.GetConfigXml(template);
            Assert.Equal(template, XmlHelper.GetXmlAttributeValue(config, Consts.XML_ATRRIBUTE_CONFIGNAME));
            var fields = ProjectInfoManager.GetProjectInfos(config, out _);
            Assert.Equal("甲工程", fields.Single(x => x.Id == "f1").Value);
            string projectId = Guid.NewGuid().ToString();
            ConfigInfoManager.CopyFilesFormTemplate(projectId, template);
            string projectDir = baseDir + @"Projects\" + projectId + "\\"; // BidderFileInfo.BaseDir

            // Save (SaveProjectFile) zips the project folder; Open (OpenTenderProject) unzips it and reads config.xml at its top.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zbxm");
            ZipHelper.ZipFiles(projectDir, file, true, true);
            string openedDir = baseDir + @"Projects\" + Guid.NewGuid() + "\\";
            Assert.True(ZipHelper.UnZipFiles(file, openedDir, false));
            Assert.Equal(template, XmlHelper.GetXmlAttributeValue(XElement.Load(openedDir + Consts.FILE_SRC_XML), Consts.XML_ATRRIBUTE_CONFIGNAME));
            Assert.Equal("正文", File.ReadAllText(openedDir + @"word\a.txt"));
        }

        [Fact]
        public void AnAddedChapterTakesTheFirstIndexThatNoChapterHolds()
        {
            // WordEditViewModel asks for the next index when the one it built is taken: 2 is free here, 3 is not.
            var chapters = new ThreadSafeObservableCollection<FileVerification.Model.WordTemplateConfigInfo>
            {
                new FileVerification.Model.WordTemplateConfigInfo { Idx = 1 },
                new FileVerification.Model.WordTemplateConfigInfo { Idx = 3 },
            };
            Assert.Equal(2m, ConfigInfoManager.GetNextTemplateConfigIdx(chapters, 1));
            Assert.Equal(4m, ConfigInfoManager.GetNextTemplateConfigIdx(chapters, 2));
        }
    }
}
