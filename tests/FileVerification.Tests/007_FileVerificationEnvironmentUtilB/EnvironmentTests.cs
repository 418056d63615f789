using System.Collections.Generic;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
using FileVerification.Model;
using Xunit;

namespace FileVerification.Tests.EnvironmentUtil
{
    public class EnvironmentTests
    {
        [Fact]
        public void TableClearingAndLocationFields_FollowTheRegionLists()
        {
            Assert.True(BaseEnv.GetEnv(TemplateFileType.RalvaDex).IsTableCanClearData(Env_RalvaDex.QyzzTableCode));
            Assert.False(BaseEnv.GetEnv(TemplateFileType.RalvaDex).IsTableCanClearData(Env_RalvaDex.BidderTableCode));
            Assert.True(new Env_RalvaDexNormalZgys().IsTableCanClearData(Env_RalvaDexNormalZgys.XmfzrzzTableCode));
            Assert.False(new Env_RalvaDexNormalZgys().IsTableCanClearData(Env_RalvaDexNormalZgys.QyzzTableCode));

            Assert.Equal("WC0102007142", Env_RalvaDex.GetLocationFieldCode("CT01020024"));
            Assert.Equal("", Env_RalvaDex.GetLocationFieldCode("nothing"));
            Assert.Equal(Env_Sl.JzsGgrTableField, Env_Sl.GetLocationFieldCode(Env_Sl.JzsGgrTableCode));
        }

        [Fact]
        public void GetContentAndZzContent_JoinTheRowsOfTheTable()
        {
            var table = Table(Env_RalvaDex.QyzzTableCode,
                Row(("行号", "1"), ("类别", "工程勘察"), ("等级", "乙级"), ("有效期", "2030-01-01")),
                Row(("行号", "2"), ("类别", "工程设计"), ("等级", "丙级"), ("有效期", "2031-01-01")));
            var tables = new List<ProjectTable> { table };

            Assert.Equal("乙级、丙级", Env_RalvaDex.GetContent(tables, Env_RalvaDex.QyzzTableCode));
            Assert.Equal("", Env_RalvaDex.GetContent(tables, "other"));

            var staff = Env_RalvaDex.GetZzContent(null, tables, Env_RalvaDex.QyzzTableCode, false);
            Assert.StartsWith("其范围及有效性符合招标文件及采信性评审办法规定 。\r\n", staff);
            Assert.Contains("资质类别：工程勘察，资质等级：乙，有效期：2030-01-01。\r\n", staff);
            Assert.EndsWith("资质等级：丙，有效期：2031-01-01。", staff);
        }

        [Fact]
        public void GetContent_KeepsTheSeparatorBetweenTablesOfOneCode()
        {
            var tables = new List<ProjectTable>
            {
                Table(Env_RalvaDex.QyzzTableCode, Row(("行号", "1"), ("类别", "工程勘察"), ("等级", "乙级"))),
                Table(Env_RalvaDex.QyzzTableCode, Row(("行号", "1"), ("类别", "工程设计"), ("等级", "甲级"))),
            };
            Assert.Equal("乙级、甲级", Env_RalvaDex.GetContent(tables, Env_RalvaDex.QyzzTableCode));
        }

        private static ProjectTable Table(string code, params ProjectSpecializedRowInfo[] rows)
        {
            var table = new ProjectTable { Code = code, TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>() };
            foreach (var r in rows) table.TabRows.Add(r);
            return table;
        }

        private static ProjectSpecializedRowInfo Row(params (string name, string value)[] cells)
        {
            var row = new ProjectSpecializedRowInfo { TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>() };
            int i = 0;
            foreach (var c in cells) row.TabRows.Add((i++).ToString(), new ProjectSpecializedInfo { Name = c.name, Value = c.value });
            return row;
        }
    }
}
