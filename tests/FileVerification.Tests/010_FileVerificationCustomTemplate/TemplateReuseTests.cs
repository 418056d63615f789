using System.IO;
using System.Linq;
using System.Xml.XPath;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Model;
using Xunit;

namespace FileVerification.Tests.CustomTemplate
{
    public class TemplateReuseTests
    {
        [Fact]
        public void ReusedConfigGivesFieldsAndItsSelectLists()
        {
            // A fresh file name per run keeps concurrent runs from reading each other's template.
            string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path,
                "<Template><ParentItems Id=\"p1\"><Validates>" +
                "<Validate id=\"gcmc\" name=\"工程名称\" value=\"旧值\" wordFieldName=\"Word01\" isEnabled=\"true\" />" +
                "<Validate id=\"old\" name=\"停用\" isEnabled=\"False\" />" +
                "</Validates></ParentItems>" +
                "<Select id=\"s1\" name=\"是否\"><opts value=\"是\" /><opts value=\"否\" /></Select>" +
                "<Select id=\"s2\" name=\"空\" /></Template>");
            var prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var validates = new ThreadSafeObservableCollection<ValidateInfo>();

            // Every Validate lands in validates; only enabled ones become fields, with their old
            // value emptied and the Id of their ParentItems as ParentId.
            var doc = ProjectReuseManager.ProjectInfosBuild(prjInfos, validates, path);
            // Every Validate is known; only enabled ones become fields, emptied, under their parent.
            Assert.Equal(new[] { "gcmc", "old" }, validates.Select(v => v.Id));
            var field = Assert.Single(prjInfos);
            Assert.Equal("Word01", field.WordFieldName);
            Assert.Equal("", field.Value);
            Assert.Equal("p1", field.ParentId);

            var selects = new ThreadSafeObservableCollection<SelectInfo> { new SelectInfo { Id = "s0" } };
            // Run twice: a Select without opts is skipped, an id already held is not added again,
            // and the entry already present stays first.
            ProjectReuseManager.SelectListUpdate(selects, doc.XPathSelectElements("//Select").ToList());
            ProjectReuseManager.SelectListUpdate(selects, doc.XPathSelectElements("//Select").ToList());
            // A list without options is skipped and one already held is not added twice.
            Assert.Equal(new[] { "s0", "s1" }, selects.Select(s => s.Id));
            // Options keep the order of the file.
            Assert.Equal(new[] { "是", "否" }, selects[1].OptionList.Select(o => o.Value));
        }
        [Fact]
        public void TemplateConfigGivesItsFieldsAndTables()
        {
            var config = System.Xml.Linq.XElement.Parse(
                "<Template><Field Id=\"p\"><Items><Item id=\"f1\" name=\"工程名称\" wordFieldName=\"gcmc\" /></Items></Field>" +
                "<Tabs><Tab id=\"t1\" name=\"人员表\">" +
                "<Columns id=\"xm\" name=\"姓名\" /><Columns id=\"bz\" name=\"备注\" isHide=\"true\" /><Columns id=\"zw\" name=\"职务\" />" +
                "</Tab><Rows Id=\"t1\"><Row><Col Id=\"xm\" Value=\"张三\" /><Col Id=\"bz\" Value=\"x\" /></Row></Rows></Tabs></Template>");
            // The data services must be registered before GetDataService can return the template
            // service.
            FileVerification.Business.DataServiceIoc.InitDataService();
            var service = FileVerification.Business.DataServiceIoc.GetDataService<FileVerification.IDataService.ITemplateService>();

            var field = Assert.Single(service.GetFields(config));
            Assert.Equal("gcmc", field.WordFieldName);

            var table = Assert.Single(service.GetTables(config));
            // A hidden column is no column of the table; a row has one cell per column, filled where the file has one.
            Assert.Equal(new[] { "xm", "zw" }, table.TabColumns.Select(c => c.Id));
            var row = Assert.Single(table.TabRows);
            // A row has one cell per visible column: bz's cell is dropped and zw, absent from the
            // file, is still there with a null value.
            Assert.Equal(new[] { "xm", "zw" }, row.TabRows.Keys);
            Assert.Equal("张三", row.TabRows["xm"].Value);
            Assert.Null(row.TabRows["zw"].Value);
        }
    }
}
