using System.IO;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss;
using Xunit;

namespace FileVerification.Tests.BidViewModel
{
    public class RalvaDexBillTests
    {
        [Fact]
        public void BillFileMarksTheBidderThatDiffersWithTheMarkItsReadersCompare()
        {
            string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xml");
            // The total comes from the ShhyjOwxdKojikoyohenoShiryo attribute and is rounded like
            // the other bills: 1234.567 becomes 1234.57.
            File.WriteAllText(path,
                "<r><ShhyjOwxdProjectIchiran><ShhyjOwxdKijohoho><ProjectName>某工程</ProjectName><GyoushuName>乙公司</GyoushuName></ShhyjOwxdKijohoho>" +
                "<ShhyjOwxdTenkenshoNaiyakushobunRow><内訳書Kome/></ShhyjOwxdTenkenshoNaiyakushobunRow>" +
                "<ShhyjOwxdKingaku ShhyjOwxdKojikoyohenoShiryo=\"1234.567\"/></ShhyjOwxdProjectIchiran></r>");

            // The import and the bid check (Kc's and RalvaDex's) stop on SpecialCharX.
            var same = BillFileOperator_RalvaDex.PrepareCheckBillFileDataList(null, "乙公司");
            // Only the first prepared item is compared, against GyoushuName.
            Assert.True(BillFileOperator_RalvaDex.GetBidderBillDataFromBillTbqd(path, ref same, out BillFileTbqdDetailInfo detail));
            Assert.Equal("某工程", detail.ProjectName);
            Assert.Equal(1234.57, detail.Total);
            // A matching bidder is marked SpecialCharCheck rather than YES.
            Assert.Equal(SpecialChar.SpecialCharCheck, same[0].IsMatch);

            // A different name is marked SpecialCharX and records the name found in the file.
            var other = BillFileOperator_RalvaDex.PrepareCheckBillFileDataList(null, "甲公司");
            Assert.True(BillFileOperator_RalvaDex.GetBidderBillDataFromBillTbqd(path, ref other, out detail));
            Assert.Equal(SpecialChar.SpecialCharX, other[0].IsMatch);
            Assert.Equal("乙公司", other[0].ContentInFxzb);
        }
    }
}
