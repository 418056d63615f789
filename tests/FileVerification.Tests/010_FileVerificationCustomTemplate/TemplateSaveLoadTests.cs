using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business;
using FileVerification.Business.CustomTemplate;
using FileVerification.Common;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.DataService;
using FileVerification.Model;
using Xunit;

namespace FileVerification.Tests.CustomTemplate
{
    /// <summary>
    /// Each test works on its own copy of the shipped bill_config.xml in a fresh temp folder. Saves
    /// never reach the shipped file, and the folder is removed in finally even when an assert
    /// fails.
    /// </summary>
    public class TemplateSaveLoadTests
    {
        [Fact]
        public void WhatTheEditorSavesLoadsAgain()
        {
            // Called at the top of every test, not once, because xUnit gives the tests no fixed
            // order.
            DataServiceIoc.InitDataService();
            // A new template's folder starts from the shipped base config, as TemplateBaseInfoViewModel copies it.
            // (Chapters are left out: a chapter's DocumentUrl setter announces its Brush colour, which loads WPF.)
            string baseDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"))).FullName;
            string config = baseDir + @"\bill_config.xml";
            File.Copy(System.AppDomain.CurrentDomain.BaseDirectory + "/Template/bill_config.xml", config);
            try
            {
                // This first save passes no flag. The add-or-update save that follows must replace
                // f1 rather than add a second f1, so the read-back finds exactly f1 and f2.
                TemplateManager.SaveField(config, new[]
                {
                    new ValidateInfo { Id = "f1", Name = "工程名称", Type = "Text", WordFieldName = "gcmc", IsRequired = "1" },
                    new ValidateInfo { Id = "f2", Name = "是否联合体", Type = "sf", WordFieldName = "sflht" },
                });
                // The field dialog saves a changed field again in add-or-update mode.
                TemplateManager.SaveField(config, new[] { new ValidateInfo { Id = "f1", Name = "项目名称", Type = "Text", WordFieldName = "gcmc" } }, true);
                // LinkId "f2" ties these options to field f2. The read-back expects one select
                // with one option.
                TemplateManager.SaveSelectInfo(config, new[]
                {
                    new SelectInfo { Id = "0", Name = "是否", LinkId = "f2", Type = "sf", OptionList = new ThreadSafeObservableCollection<OptionInfo> { new OptionInfo { Value = "是", Idx = 1 } } },
                });
                var row = new ProjectSpecializedRowInfo { TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>() };
                row.TabRows.Add("xm", new ProjectSpecializedInfo { Id = "xm", Value = "张三" });
                var table = new ProjectTable
                {
                    Id = "t1", Name = "人员表", Code = "ryb", Bookmark = "Template人员表",
                    TabColumns = new List<ProjectSpecializedInfo> { new ProjectSpecializedInfo { Id = "xm", Name = "姓名", Type = "Text" } },
                    TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo> { row },
                };
                // The same table is saved twice, the second time in add-or-update mode.
                // Assert.Single on the read-back fails if the second save appended a copy.
                TemplateManager.SaveTable(config, new[] { table });
                TemplateManager.SaveTable(config, new[] { table }, true);
                // No config path is passed here. Header and footer entries go to the shared list
                // file, which a fresh TemplateService reads back below.
                TemplateManager.SaveHeaderFooter(new[] { new HeaderFooterInfo { HfId = "h1", HfName = "默认", HText = "SA==", HLastRowPosition = "水平居中" } });

                // Read back as OpenTemplateFileInfo reads the unpacked config, and the list file as the next start loads it.
                var xml = XElement.Load(config);
                var fields = TemplateManager.GetFields(xml);
                // Sorted because only the set of ids is checked, not the order the save wrote them
                // in.
                Assert.Equal(new[] { "f1", "f2" }, fields.Select(f => f.Id).OrderBy(x => x));
                var field = fields.Single(f => f.Id == "f1");
                // The update changed only the name, so WordFieldName and Type must come back as
                // first saved.
                Assert.Equal(new[] { "项目名称", "gcmc", "Text" }, new[] { field.Name, field.WordFieldName, field.Type });
                Assert.Equal("是", TemplateManager.GetTemplateFileSelects(xml).Single().OptionList.Single().Value);
                var loaded = Assert.Single(TemplateManager.GetTables(xml));
                Assert.Equal(new[] { "人员表", "ryb", "Template人员表" }, new[] { loaded.Name, loaded.Code, loaded.Bookmark });
                Assert.Equal("xm", loaded.TabColumns.Single().Id);
                Assert.Equal("张三", loaded.TabRows.Single().TabRows["xm"].Value);
                // A new TemplateService, so the entry is read from the list file as on the next
                // start.
                var headerFooter = new TemplateService().GetHeaderFooterList().Single(h => h.HfId == "h1");
                Assert.Equal(new[] { "默认", "SA==", "水平居中" }, new[] { headerFooter.HfName, headerFooter.HText, headerFooter.HLastRowPosition });
            }
            finally
            {
                Directory.Delete(baseDir, true);
            }
        }

        [Fact]
        public void FieldDialogSavesASelectWhoseOptionsTheEditorFindsByTheFieldsId()
        {
            DataServiceIoc.InitDataService();
            string baseDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"))).FullName;
            string config = baseDir + @"\bill_config.xml";
            File.Copy(System.AppDomain.CurrentDomain.BaseDirectory + "/Template/bill_config.xml", config);
            try
            {
                var fields = new ThreadSafeObservableCollection<ValidateInfo>();
                var selects = new ThreadSafeObservableCollection<SelectInfo>();
                // Only Init and Confirm are exercised, so the constructor gets nulls.
                var dialog = new FieldEditViewModel(null, null);
                dialog.Init(new TemplateFileInfo(false) { BaseDir = baseDir + "/", TemplateName = "模板" }, fields, selects, new Dictionary<string, string>(), null);
                dialog.FieldInfo.Name = "招标方式";
                // A check-box field type is saved as Type "Select" with a non-empty CheckBoxType,
                // as asserted below.
                dialog.FieldType = "复选框";
                // Options are separated by '|'. Each part becomes one option, in the order given.
                dialog.OptionValue = "公开招标|邀请招标";
                dialog.Confirm();
                // FieldListViewModel.Confirm(true) saves the lists the dialog filled.
                TemplateManager.SaveField(config, fields);
                TemplateManager.SaveSelectInfo(config, selects);

                var xml = XElement.Load(config);
                var field = Assert.Single(TemplateManager.GetFields(xml));
                // The template editor's field insert takes a check box by its CheckBoxType and its options by LinkId == field Id.
                Assert.Equal(new[] { "招标方式", "Select" }, new[] { field.Name, field.Type });
                Assert.False(string.IsNullOrEmpty(field.CheckBoxType));
                // Looked up by LinkId rather than by position, because that is how the editor
                // pairs options with their field.
                var select = TemplateManager.GetTemplateFileSelects(xml).Single(s => s.LinkId == field.Id);
                Assert.Equal(new[] { "公开招标", "邀请招标" }, select.OptionList.Select(o => o.Value));
            }
            finally
            {
                Directory.Delete(baseDir, true);
            }
        }

        [Fact]
        public void FirstStartListOffersTheOptionListsTheTemplateViewsRead()
        {
            // Removing TemplateInfo.xml beside the assembly forces the first-start path that
            // builds the default lists. The save and reload then check that those defaults survive
            // a round trip.
            File.Delete(Path.GetDirectoryName(typeof(TemplateService).Assembly.Location) + "/TemplateInfo.xml");
            var service = new TemplateService();
            // Create, Setting and Import take the two lists by type and save them back.
            service.SaveBaseSelectInfos(service.GetBaseSelectInfos());

            var selects = new TemplateService().GetBaseSelectInfos();
            Assert.NotEmpty(selects.Single(s => s.Type == "TenderWay").OptionList);
            Assert.NotEmpty(selects.Single(s => s.Type == "ProjectType").OptionList);
        }
    }
}
