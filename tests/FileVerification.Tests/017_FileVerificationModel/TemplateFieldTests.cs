using System.Linq;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using Xunit;

namespace FileVerification.Tests.Model
{
    public class TemplateFieldTests
    {
        /// <summary>
        /// Both readers below parse this one element. The empty maxValue and the decimal outUnit
        /// cover the edge cases.
        /// </summary>
        private static readonly XElement Field = XElement.Parse(
            "<ProjectInfo id=\"f1\" idx=\"3\" name=\"工程名称\" type=\"文本\" defaultValue=\"某工程\" wordFieldName=\"gcmc\" " +
            "isHide=\"true\" rowHeight=\"20\" maxValue=\"\" outUnit=\"1.5\" GroupName=\"基本\" />");

        [Fact]
        public void ValidationAndFieldReadTheSameTemplateElement()
        {
            // If an attribute is renamed for only one of the two readers, the equality checks
            // against the other reader fail.
            var valid = XmlHelper.XElementConvert(new ValidateInfo(), Field);
            Assert.Equal("f1", valid.Id);
            Assert.Equal("gcmc", valid.WordFieldName);
            Assert.True(valid.IsHide);
            Assert.Equal(20, valid.RowHeight);
            // An empty maxValue attribute reads as null, not zero.
            Assert.Null(valid.MaxValue);
            Assert.Equal(1.5m, valid.OutUnit);

            // Only attributes this reader shares with ValidateInfo are compared; defaultValue and
            // GroupName are checked on their own.
            var field = ProjectNumberInfo.FormXElment(Field);
            Assert.Equal(valid.Id, field.Id);
            Assert.Equal(valid.Name, field.Name);
            Assert.Equal(valid.WordFieldName, field.WordFieldName);
            Assert.Equal("某工程", field.DefaultValue);
            Assert.Equal("基本", field.GroupName);
            Assert.True(field.IsHide);
        }

        [Fact]
        public void ChapterWithoutDocumentIsSavedWithItsTable()
        {
            var chapter = new WordTemplateConfigInfo { Idx = 2, ParentIdx = 1, Name = "附表", TemplateTableId = "t9" };
            // Reading it back (FormXElment) needs WPF brushes, which Mono lacks; the attributes are what it reads.
            var saved = chapter.ToXElement();
            Assert.Equal("附表", (string)saved.Attribute("name"));
            Assert.Equal("t9", (string)saved.Attribute("templateTableId"));
            // No DocumentUrl is set, so the attribute is left out rather than written empty.
            Assert.Null(saved.Attribute("documenturl"));
        }
    }
}

namespace FileVerification.Tests.Model
{
    public class ProjectTableTests
    {
        [Fact]
        public void TableBecomesDataTableWithRowIdColumn()
        {
            var table = new ProjectTable
            {
                TabColumns = new System.Collections.Generic.List<ProjectSpecializedInfo>
                {
                    new ProjectSpecializedInfo { Id = "mc" },
                    new ProjectSpecializedInfo { Id = "je" },
                },
                TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>(),
            };
            // Only the "mc" cell is filled, so "je" has no entry in the row.
            var cells = new ObservableDictionary<string, ProjectSpecializedInfo>();
            cells.Add("mc", new ProjectSpecializedInfo { Id = "mc", Value = "桩基" });
            table.TabRows.Add(new ProjectSpecializedRowInfo { RowId = "r1", TabRows = cells });

            var data = table.ToDataTable();
            // Columns follow TabColumns order, and RowId is always appended last.
            Assert.Equal(new[] { "mc", "je", "RowId" }, data.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("桩基", data.Rows[0]["mc"]);
            Assert.Equal("r1", data.Rows[0]["RowId"]);
            // A column with no cell in the row reads as DBNull, not an empty string.
            Assert.Equal(System.DBNull.Value, data.Rows[0]["je"]);
        }
    }
}
