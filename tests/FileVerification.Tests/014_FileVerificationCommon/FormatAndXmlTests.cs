using System.Xml.Linq;
using FileVerification.Common;
using Xunit;

namespace FileVerification.Tests.CommonHelpers
{
    public class FormatAndXmlTests
    {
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
        public void Base64RoundTripsAndFileNamesLoseInvalidCharacters()
        {
            Assert.Equal("中文", FormatHelper.FromBase64(FormatHelper.ToBase64("中文")));
            // Project codes become file names: path and wildcard characters and line breaks go.
            Assert.Equal("ZB0102", FileHelper.ToValidFileName("ZB/01" + "02?\r\n"));
        }

        [Fact]
        public void ImagesOverTheLimitAreSavedAtLowerQualityUntilTheyFit()
        {
            var random = new System.Random(1);
            var bitmap = new System.Drawing.Bitmap(600, 600);
            for (int y = 0; y < 600; y++)
                for (int x = 0; x < 600; x++)
                {
                    int n = random.Next(60);
                    bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb((x + n) % 256, (y + n) % 256, (x + y) % 256));
                }
            var photo = new System.IO.MemoryStream();
            bitmap.Save(photo, System.Drawing.Imaging.ImageFormat.Jpeg);
            var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(photo.ToArray()));
            Assert.True(FileHelper.GetImageMemorySize(image) > 100);

            Assert.True(FileHelper.GetImageMemorySize(FileHelper.CompressImage(image, 90, 100)) <= 100);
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
        public void NodesWrittenIntoAnEmptyDocumentHangUnderItsRoot()
        {
            // The data services build output documents path by path through MakeXPath.
            var doc = new System.Xml.XmlDocument();
            XmlHelper.WriteNode(doc, "v", null, "Root/A/B");
            Assert.Equal("<Root><A><B>v</B></A></Root>", doc.OuterXml);
        }

        [Fact]
        public void CommandsByNameReachTheOverloadThatTakesTheirArguments()
        {
            // Linked fields call their commands by name with the field's Id and value.
            var target = new CommandTarget();
            target.CallMethod("Apply", "id1", "是");
            Assert.Equal("id1=是", target.Last);
        }

        private class CommandTarget
        {
            public string Last;
            public void Apply(string id) { Last = id; }
            public void Apply(string id, string value) { Last = id + "=" + value; }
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
