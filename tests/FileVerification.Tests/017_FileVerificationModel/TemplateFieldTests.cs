using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using Xunit;

namespace FileVerification.Tests.Model
{
    public class TemplateFieldTests
    {
        private static readonly XElement Field = XElement.Parse(
            "<ProjectInfo id=\"f1\" idx=\"3\" name=\"工程名称\" type=\"文本\" defaultValue=\"某工程\" wordFieldName=\"gcmc\" " +
            "isHide=\"true\" rowHeight=\"20\" maxValue=\"\" outUnit=\"1.5\" GroupName=\"基本\" />");

        [Fact]
        public void ValidationAndFieldReadTheSameTemplateElement()
        {
            var valid = XmlHelper.XElementConvert(new ValidateInfo(), Field);
            Assert.Equal("f1", valid.Id);
            Assert.Equal("gcmc", valid.WordFieldName);
            Assert.True(valid.IsHide);
            Assert.Equal(20, valid.RowHeight);
            Assert.Null(valid.MaxValue);
            Assert.Equal(1.5m, valid.OutUnit);

            var field = ProjectNumberInfo.FormXElment(Field);
            Assert.Equal(valid.Id, field.Id);
            Assert.Equal(valid.Name, field.Name);
            Assert.Equal(valid.WordFieldName, field.WordFieldName);
            Assert.Equal("某工程", field.DefaultValue);
            Assert.Equal("基本", field.GroupName);
            Assert.True(field.IsHide);
        }
    }
}
