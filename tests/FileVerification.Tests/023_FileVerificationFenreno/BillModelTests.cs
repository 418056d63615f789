using System;
using System.IO;
using System.Linq;
using FileVerification.Fenreno.Model;
using Xunit;

namespace FileVerification.Tests.Fenreno
{
    public class BillModelTests
    {
        /// <summary>
        /// Builds one BCROW from name/value pairs; an odd number of arguments throws at colValue[i
        /// + 1].
        /// </summary>
        private static string Row(params string[] colValue)
        {
            var s = "<BCROW>";
            for (int i = 0; i < colValue.Length; i += 2)
            {
                s += "<BCROWDATA COLNAME=\"" + colValue[i] + "\">" + colValue[i + 1] + "</BCROWDATA>";
            }
            return s + "</BCROW>";
        }

        private static string WriteBill(string tables)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Every bill carries the QD020012 row of 500, which the tests read back as
            // ZlTotal_LostJrgTotal and as part of TbbjTotal.
            File.WriteAllText(path,
                "<PACKAGE VER=\"Template\\ExportQd_Stemp.xml\"><BCXX>" +
                "<BCXXROW BCXXCODE=\"QD020012\">500</BCXXROW>" + tables +
                "</BCXX></PACKAGE>");
            return path;
        }

        [Fact]
        public void ImportedBillRollsTotalsUpToTheProject()
        {
            var file = WriteBill(
                "<BCXX QDBH=\"Sheet001\">" +
                Row("GUID", "p1", "子目号", "101", "数量", "2") +
                Row("GUID", "c1", "所对父行的GUID", "p1", "子目号", "101-1", "数量", "4", "单价", "100", "合价", "400") +
                Row("GUID", "c2", "所对父行的GUID", "p1", "子目号", "101-2", "合价", "600") +
                "</BCXX>" +
                "<BCXX QDBH=\"Sheet014\">" + Row("GUID", "z1", "对应清单项的GUID", "c1", "专业工程名称", "幕墙", "金额", "200") + "</BCXX>");

            var bill = EQdFileInfo.ImportQdNormalXml(file, 2);

            var parent = bill.QdList.Single(x => x.Id == "p1");
            // The parent's own cells hold no total, so its total is the sum of its children: 400 +
            // 600 = 1000.
            Assert.Equal(1000m, parent.Total);
            // Price is the total over the parent's quantity: 1000 / 2 = 500.
            Assert.Equal(500m, parent.Price);
            // SourcePath joins the item numbers from the top down with "→".
            Assert.Equal("101→101-1", bill.QdList.Single(x => x.Id == "c1").SourcePath);
            Assert.Equal(1000m, bill.QdList.Single(x => x.IsTopNode && x.EqdFileType == GlyhqdFileType.工程量清单表_001).Total);

            var info = bill.ProjectQdInfo;
            Assert.Equal(1000m, info.GeneralProvisionsTotal);
            Assert.Equal(1000m, info.QdTotal_All);
            Assert.Equal(500m, info.ZlTotal_LostJrgTotal);
            // This is the 1000 of bill items plus the fixed 500.
            Assert.Equal(1500m, info.TbbjTotal);

            // A provisional sum is one unit of its amount; it comes off the bill total.
            var zgj = bill.ZgjList.Single(x => x.Id == "z1");
            Assert.Equal(1m, zgj.Number);
            Assert.Equal(200m, zgj.Price);
            Assert.Equal(200m, zgj.Total);
            Assert.Equal("幕墙", zgj.ColumnName);
            Assert.Equal(100m, bill.QdList.Single(x => x.Id == "c1").ZbZgjPrice);
            Assert.Equal(200m, info.ZyzgjTotal_ContailQdAll);
            Assert.Equal(800m, info.ZyzgjTotal_LostQdAll);
        }

        [Fact]
        public void EmptyTenderBillGetsTheDayworkTablesAndZeroTotals()
        {
            var bill = EQdFileInfo.ImportQdNormalXml(WriteBill(""), 1);

            Assert.Equal(new[] { "F7", "F8", "F9" }, bill.OtherList.Where(x => x.Code != null).Select(x => x.Code));
            Assert.Equal(0m, bill.ProjectQdInfo.QdTotal_All);
            Assert.Equal(0m, bill.ProjectQdInfo.JrgTotal);
            // With no items, the tender price is the fixed 500 alone.
            Assert.Equal(500m, bill.ProjectQdInfo.TbbjTotal);
        }

        [Fact]
        public void BillOfAnotherTemplateIsRefused()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<PACKAGE VER=\"Template\\Other.xml\"><BCXX /></PACKAGE>");

            // Assert.Throws needs the exact type, so a derived exception would fail this test.
            Assert.Throws<Exception>(() => EQdFileInfo.ImportQdNormalXml(path, 1));
        }
    }
}
