using System.Collections.Generic;
using System.IO;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss;
using FileVerification.WPF.Bid.ViewModel.Buss;
using Xunit;

namespace FileVerification.Tests.BidViewModel
{
    public class BidBussTests
    {
        [Fact]
        public void BidTemplateTypeChoosesTheRegionBuss()
        {
            // The factory chooses by TemplateFileType alone, and nulls for the other arguments are
            // accepted when constructing.
            Assert.IsType<FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss.MainVmBuss_Sl>(
                VmBussFactory.CreateBidderMainBuss(TemplateFileType.监理中标服务费广西_标段, null, null));
            Assert.IsType<FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss.WordEditVmBuss_FjJl>(
                VmBussFactory.CreateWordEditBuss(TemplateFileType.监理投标资格预审文件, null, null));
            // A tender-side type has no bid region: the Normal set answers.
            Assert.IsType<FileVerification.WPF.Bid.ViewModel.Areas.Normal.VmBuss.MainVmBuss_Normal>(
                VmBussFactory.CreateBidderMainBuss(TemplateFileType.招标, null, null));
        }

        [Fact]
        public void TenderDataFileIsFoundInTheUnpackedFolder()
        {
            // The folder is passed with a trailing separator because the xml folder is formed as
            // dir + "xml".
            string dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            // A missing folder gives "" rather than an exception.
            Assert.Equal("", FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss.MainVmBuss_RalvaDex.GetZbXmlFile(dir));

            Directory.CreateDirectory(dir + "xml");
            File.WriteAllText(Path.Combine(dir + "xml", "data.xml"), "<a/>");
            Assert.EndsWith("data.xml", FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss.MainVmBuss_RalvaDex.GetZbXmlFile(dir));
            // A file marked as the tender's (_ZB) wins over any other xml file.
            File.WriteAllText(Path.Combine(dir + "xml", "p1_zb.dat"), "<a/>");
            // The marker is matched in lower case too, and a .dat extension is still accepted.
            Assert.EndsWith("p1_zb.dat", FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss.MainVmBuss_RalvaDex.GetZbXmlFile(dir));
        }

        private static string Write(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void BillFileGivesTotalsAndMarksFieldsThatDiffer()
        {
            string path = Write(
                "<Root><BuildInfoPackage>" +
                "<FBProjectInfo><FBProjectSBName>某工程</FBProjectSBName><ZbName>甲公司</ZbName></FBProjectInfo>" +
                "<BidInfo><BidProject><TbName>乙公司</TbName></BidProject></BidInfo>" +
                "<ZbFee Total=\"1234.567\" ZengZhiShui=\"10\" FangHuWenMingCuoShiFei=\"5\">" +
                "<FBItemFees><FBItemFee><FBFeeItemName>安全文明施工费</FBFeeItemName><Total>7.5</Total></FBItemFee></FBItemFees>" +
                "</ZbFee></BuildInfoPackage></Root>");
            // Both items start as NO, and reading the bill sets IsMatch.
            var items = new List<CheckBillFileDataInfo>
            {
                new CheckBillFileDataInfo { CheckBillRelationName = "ZbName", Content = "甲公司", IsMatch = FileVerification.Common.Entities.Constants.NO },
                new CheckBillFileDataInfo { CheckBillRelationName = "TbName", Content = "丙公司", IsMatch = FileVerification.Common.Entities.Constants.NO },
            };

            Assert.True(BillFileOperator_Sl.GetBidderBillDataFromBillTbqd(path, ref items, out BillFileTbqdDetailInfo detail));
            Assert.Equal("某工程", detail.ProjectName);
            // Total 1234.567 is rounded to two places, 1234.57.
            Assert.Equal(1234.57, detail.Total);
            Assert.Equal(10, detail.ZengZhiShuiTotal);
            Assert.Equal(5, detail.FangHuWenMingCuoShiTotal);
            // SheHuiBaoXianFei comes from the FBItemFee named 安全文明施工费.
            Assert.Equal(7.5, detail.SheHuiBaoXianFei);
            // ZbName matches the expected 甲公司. TbName in the file is 乙公司, not 丙公司, so that item
            // stays NO and records the file's value.
            Assert.Equal(FileVerification.Common.Entities.Constants.YES, items[0].IsMatch);
            Assert.Equal("乙公司", items[1].ContentInFxzb);
            Assert.Equal(FileVerification.Common.Entities.Constants.NO, items[1].IsMatch);

            // Without its fee section, or when the file is missing, the bill is refused.
            Assert.False(BillFileOperator_Sl.GetBidderBillDataFromBillTbqd(
                Write("<Root><BuildInfoPackage><FBProjectInfo/><BidInfo><BidProject/></BidInfo></BuildInfoPackage></Root>"), ref items, out detail));
            Assert.False(BillFileOperator_Sl.GetBidderBillDataFromBillTbqd(path + ".none", ref items, out detail));

            // The Jalnolix bill keeps its total in the funding row, three empty cells after the first one.
            Assert.True(FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss.BillFileOperator_Jalnolix.GetBidderBillDataFromBillTbqd(Write(
                "<root><资金及时间要求><td textNodeName='第一年(投资静态/动态)'/><td textNodeName='招标范围'/>" +
                "<td textNodeName=''/><td textNodeName=''/><td textNodeName=''/><td textNodeName=''>88.5</td></资金及时间要求></root>"), out decimal total));
            Assert.Equal(88.5m, total);
        }
    }
}
