using System;
using System.IO;
using System.Xml.Linq;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using Xunit;

namespace FileVerification.Tests.Business
{
    public class BaseInfoConfigTests
    {
        public BaseInfoConfigTests()
        {
            // The programs build the data services and the Temp folder once at start.
            DataServiceIoc.InitDataService();
            // CreateDirectory does nothing when the folder exists, so running it before every test
            // is harmless.
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Temp");
        }

        [Fact]
        public void ExportedBaseInfoIsEncryptedAndImportsIntoANewFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var original = new XElement("Root", new XElement("Item", new XAttribute("Name", "甲建设公司"), new XAttribute("Code", "91310000")));
            string basePath = Path.Combine(dir, "base.xml");
            original.Save(basePath);
            string exported = Path.Combine(dir, "base.dat");
            // The error starts as null; a successful export sets it to "".
            string error = null;

            Assert.True(ConfigInfoManager.ExportBaseInfo(exported, basePath, ref error));
            Assert.Equal("", error);
            // The Code value must not appear in plain text in the exported file.
            Assert.DoesNotContain("91310000", File.ReadAllText(exported));

            string imported = Path.Combine(dir, "imported.xml");
            Assert.True(ConfigInfoManager.ImportBaseInfo(exported, imported, ref error));
            // DeepEquals compares names, attributes and text, so the round trip must be exact.
            Assert.True(XNode.DeepEquals(original, XElement.Load(imported)));
        }

        [Fact]
        public void ExportWithoutBaseInfoFileFails()
        {
            string error = null;
            Assert.False(ConfigInfoManager.ExportBaseInfo(Path.GetTempFileName(), "/nonexistent/base.xml", ref error));
            Assert.Equal("不存在对应的基本信息，请重新检查", error);
        }
    }
}
