using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.util;
using System.Xml.Linq;
using BidVerificationCore.CheckItems;
using BidVerificationCore.ProjectManage;
using iTextSharp.text;
using iTextSharp.text.pdf;
using RENLAVIK.ModelsDto;
using Xunit;

namespace FileVerification.Tests.BidVerification
{
    public class PdfRuleTests
    {
        [Fact]
        public void DurationRuleJudgesTheDurationWrittenInTheBidPdfsAppendixChapter()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            var document = new Document(PageSize.A4);
            var writer = PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            document.Open();
            // STSong-Light with UniGB-UCS2-H is iTextSharp's built-in CJK font. It is not
            // embedded, so the Chinese text can be written without a font file.
            var font = new Font(BaseFont.CreateFont("STSong-Light", "UniGB-UCS2-H", BaseFont.NOT_EMBEDDED), 12);
            // The letter says 80 days; only the appendix chapter (page 2) is judged, where it says 95.
            foreach (var line in new[] { "投标函 工期 80 日历天", "投标函附录\n工期 95 日历天", "授权委托书" })
            {
                document.NewPage();
                document.Add(new Paragraph(line, font));
            }
            // The outlines become the bookmarks that locate the chapter pages, with chapter i+1 on
            // page i+1.
            writer.Outlines = new[] { "投标函", "投标函附录", "授权委托书" }.Select((title, i) => (INullValueDictionary<string, object>)
                new NullValueDictionary<string, object> { { "Title", title }, { "Action", "GoTo" }, { "Page", (i + 1) + " XYZ 0 800 0" } }).ToList();
            document.Close();

            try
            {
                // As Project.SetupCheckContainers opens the bid PDF; the rule is the shipped 工期 rule.
                using (var pdf = ProjectManage.GetPdfOperate(path))
                {
                    ResponseInfoDto Check(int planned)
                    {
                        var project = new Project("", "", "", XElement.Parse($"<正文><数据项子目 数据项代码=\"计划工期\">{planned}</数据项子目></正文>"), "p1")
                        {
                            TenderMainBody = XElement.Parse("<正文 />"),
                            TenderMainTextPdfOperate = pdf,
                            TenderMainTextBookmark = pdf.GetBookmarks(),
                        };
                        // The lookbehind keeps only the digits after 工期, so the match text is
                        // "95".
                        var rule = new CheckItemParamsDto { CheckItemName = "工期", CategoryRange = "投标函附录", CheckContent = "计划工期", Pattern = @"(?<=工期\s*)\d+" };
                        return new DurationCheckItem(rule, project).Check();
                    }

                    // The planned 90 is less than the 95 found, so the check fails and highlights
                    // that one match.
                    var late = Check(90);
                    Assert.False(late.IsSuccess);
                    var found = Assert.Single(late.CheckDetails);
                    Assert.Equal(2, found.Page);
                    Assert.Equal("95", found.Text);
                    Assert.True(found.Rectangle.X > 0 && found.Rectangle.Width > 0);

                    // At 100 the check passes, and the match is still reported as a detail.
                    var inTime = Check(100);
                    Assert.True(inTime.IsSuccess);
                    Assert.Equal("95", Assert.Single(inTime.CheckDetails).Text);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
