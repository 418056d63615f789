using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.Common;
using FileVerification.DataService;
using FileVerification.Model;
using Xunit;

namespace FileVerification.Tests.DataServiceAreas
{
    public class SharedServicesTests
    {
        [Fact]
        public void TemplateListAndBaseOptionsComeBackFromTheListFile()
        {
            string id = Guid.NewGuid().ToString("N");
            new TemplateService().AddOrUpdateTemplateInfo(new TemplateInfo { Id = id, Name = "T" + id, TenderWay = "公开", ProjectType = "施工", IsPublish = true });
            var option = new SelectInfo
            {
                Id = id, Name = "S" + id, Type = "combo", LinkId = "",
                OptionList = new ThreadSafeObservableCollection<OptionInfo> { new OptionInfo { Value = "是", Idx = 1 }, new OptionInfo { Value = "否", Idx = 2 } }
            };
            new TemplateService().SaveBaseSelectInfos(new List<SelectInfo> { option });

            // A new service reads what the first one wrote to the list file.
            var service = new TemplateService();
            var template = service.GetTemplates().Single(t => t.Id == id);
            Assert.Equal("T" + id, template.ShowName);
            Assert.True(template.IsPublish);
            var read = service.GetBaseSelectInfos().Single(s => s.Id == id);
            Assert.Equal(new[] { "是", "否" }, read.OptionList.OrderBy(o => o.Idx).Select(o => o.Value));
        }

        [Fact]
        public void OpenFileHistoryKeepsTheNewestFirstWithoutRepeats()
        {
            var service = new ConfigInfoService();
            string a = @"C:\p\" + Guid.NewGuid().ToString("N") + ".zbs";
            string b = @"C:\p\" + Guid.NewGuid().ToString("N") + ".zbs";
            service.AddOpenFileHistory(a);
            service.AddOpenFileHistory(b);
            var list = service.AddOpenFileHistory(a);
            Assert.Equal(new[] { a, b }, list.Take(2).Select(x => x.Value));
            Assert.Single(list, x => x.Value == a);

            list = service.DeleteFileHistory(a);
            Assert.DoesNotContain(list, x => x.Value == a);
            Assert.Equal(b, service.GetHistoryFileInfo().First().Value);
        }

        [Fact]
        public void EveryConfiguredFieldIsWrittenEvenWithoutAWordFieldName()
        {
            var root = System.Xml.Linq.XElement.Parse("<root><BaseInfo code='input'/></root>");
            var fields = new List<ValidateInfo>
            {
                new ValidateInfo { Id = "a", Name = "A", Type = "text" },
                new ValidateInfo { Id = "b", Name = "B", Type = "text" }
            };
            ConfigInfoService.BuildField(root, fields);
            Assert.Equal(new[] { "a", "b" }, root.Element("BaseInfo").Elements("item").Select(e => (string)e.Attribute("Id")));
        }
    }
}
