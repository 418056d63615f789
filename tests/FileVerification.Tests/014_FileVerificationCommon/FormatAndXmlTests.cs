using System.Xml.Linq;
using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.CommonHelpers
{
    public class FormatAndXmlTests
    {
        [Fact]
        public void VersionIntervalsHonourOpenAndClosedBounds()
        {
            Assert.True(FormatHelper.IsInInterval("[3.0,4.0)", "3.0"));
            Assert.False(FormatHelper.IsInInterval("[3.0,4.0)", "4.0"));
            Assert.True(FormatHelper.IsInInterval("[2.6.9.11,)", "2.7"));
            Assert.False(FormatHelper.IsInInterval("(1.0,2.0]", "1.0"));
            Assert.True(FormatHelper.IsInInterval("", "1.0"));
        }

        [Fact]
        public void SortIndexesCompareSegmentsAsNumbers()
        {
            Assert.True("2.10".SortIdxCompare("2.9"));
            Assert.True("2.1.1".SortIdxCompare("2.1"));
            Assert.False("2.1".SortIdxCompare("2.1"));
            Assert.True("2.1".SortIdxCompare("2.1", true));
        }

        [Fact]
        public void IdCardNumbersNeedRegionDateAndCheckDigit()
        {
            Assert.True(FormatHelper.IsIDCardNumber("11010519491231002X"));
            Assert.False(FormatHelper.IsIDCardNumber("110105194912310021"));
            Assert.False(FormatHelper.IsIDCardNumber("11010519491331002X"));
            Assert.False(FormatHelper.IsIDCardNumber("1101051949123100"));
        }

        [Fact]
        public void FieldCodesDropLengthAndFormatSuffixes()
        {
            Assert.Equal("abc", FormatHelper.GetSourceFieldCode("abc-12"));
            Assert.Equal("a-b", FormatHelper.GetSourceFieldCode("a-b:c"));
            Assert.Equal("中文", FormatHelper.FromBase64(FormatHelper.ToBase64("中文")));
            // Project codes become file names: path and wildcard characters and line breaks go.
            Assert.Equal("ZB0102", FileHelper.ToValidFileName("ZB/01" + "02?\r\n"));
        }

        [Fact]
        public void XmlAttributesAndChildValuesReadBlankWhenMissing()
        {
            var e = XElement.Parse("<Row No=\"1\"><Name>桩基</Name><Price>12.5</Price></Row>");
            Assert.Equal("1", e.GetXmlAttributeValue("No"));
            Assert.Equal("", e.GetXmlAttributeValue("none"));
            Assert.Equal("桩基", e.GetElementValue("Name"));
            Assert.Equal("", e.GetElementValue("Remark"));
            Assert.Equal(12.5m, Helper.ToDecimal(e.GetElementValue("Price")));
            Assert.Equal("no", e.GetXmlAttributeIgnoreCase("NO").Name.LocalName.ToLower());
            Assert.Equal("a&amp;b&lt;c", "a&b<c\u0001".FormartXmlSpecString());
        }

        [Fact]
        public void Lz4TextRoundTrips()
        {
            string text = string.Concat(System.Linq.Enumerable.Repeat("第一章 投标须知；", 50));
            string packed = Lz4Lib.CompressStr(text);
            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, Lz4Lib.DecompressStr(packed));
        }

        [Fact]
        public void MoneyZeroAndOverflowTakeTheirOwnTexts()
        {
            // The digit and unit texts of MoneyToCNY are scrambled in the sources, so only the
            // branches are checked here, not the Chinese wording.
            Assert.Equal(new MoneyToCNY(0m).ZeroString, MoneyToCNY.ToLarge(0m));
            Assert.Equal(MoneyToCNY.ToLarge(decimal.MaxValue), MoneyToCNY.ToLarge(decimal.MinValue));
            Assert.NotEqual(MoneyToCNY.ToLarge(decimal.MaxValue), MoneyToCNY.ToLarge(1m));
        }
    }
}
