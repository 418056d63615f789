using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.util;
using System.Windows.Input;
using FileVerification.Model;
using FileVerification.WPFBase.KeyInput;
using FileVerification.WPFBase.Word;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    public class PdfKeywordAndGestureTests
    {
        [Fact]
        public void MustBuildBookmarkPointsAtItsTitleTextOnTheFirstPageThatHoldsIt()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            var document = new Document(PageSize.A4);
            var writer = PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            document.Open();
            // A CJK font name that needs no font file, so the PDF is made without Windows fonts.
            var font = BaseFont.CreateFont("STSong-Light", "UniGB-UCS2-H", BaseFont.NOT_EMBEDDED);
            // Page 1 holds the chapter title; on page 2 the end of "一、总则" is drawn before its start.
            foreach (var texts in new[] { new[] { ("第一章", 100f) }, new[] { ("则", 136f), ("一、总", 100f) } })
            {
                document.NewPage();
                var content = writer.DirectContent;
                content.BeginText();
                content.SetFontAndSize(font, 12);
                foreach (var (text, x) in texts)
                {
                    // "一、总" is 3 characters of 12 points from x = 100, ending at 136. "则" drawn
                    // there completes the line visually, although the content stream holds it
                    // first.
                    content.ShowTextAligned(Element.ALIGN_LEFT, text, x, 700, 0);
                }
                content.EndText();
            }
            document.Close();
            // The parent chapter sits on page 1. The kid is searched for from there on.
            var chapter = new NullValueDictionary<string, object> { { "Title", "第一章" }, { "Page", "1 XYZ 0 800 0" } };
            var configs = new List<WordTemplateConfigInfo>
            {
                new WordTemplateConfigInfo { Idx = 1, Name = "第一章", IsBuildBookMark = true },
                new WordTemplateConfigInfo { Idx = 2, ParentIdx = 1, Name = "总则", IsBuildBookMark = true, IsMustBuildBookMark = true },
            };
            var reader = new PdfReader(path);
            try
            {
                PdfOperate.SetKidBookmark(reader, 0, 0, chapter, configs, "1",
                    new Dictionary<string, INullValueDictionary<string, object>> { { "1", chapter } }, new Dictionary<string, string>());
            }
            finally
            {
                reader.Close();
                File.Delete(path);
            }

            // The found kid is stored under the parent's "Kids" key.
            var kid = Assert.Single((List<INullValueDictionary<string, object>>)chapter["Kids"]);
            Assert.Equal("总则", kid["Title"]);
            // "<page> XYZ <x> <y> 0", the destination iText's outline writer reads: the top-left corner of 总,
            // the third 12-point character of the line at 700.
            var page = kid["Page"].ToString().Split(' ');
            Assert.Equal(new[] { "2", "XYZ" }, page.Take(2));
            // 100 + 2 × 12 = 124, with one point of leeway either side. y lies above the 700
            // baseline.
            Assert.InRange(decimal.Parse(page[2]), 123m, 125m);
            Assert.InRange(decimal.Parse(page[3]), 705m, 714m);
        }

        [Fact]
        public void GestureTextGivesModifiersAndKeysOfEachStep()
        {
            // A comma separates the steps of the sequence. "1" maps to Key.D1, not a numpad key.
            var gesture = (MultiKeyGesture)new MultiKeyGestureConverter().ConvertFrom("Ctrl+Shift+V, Alt+1");

            Assert.Equal(ModifierKeys.Control | ModifierKeys.Shift, gesture.KeySequences[0].Modifiers);
            Assert.Equal(Key.V, gesture.KeySequences[0].Keys[0]);
            Assert.Equal(ModifierKeys.Alt, gesture.KeySequences[1].Modifiers);
            Assert.Equal(Key.D1, gesture.KeySequences[1].Keys[0]);
        }
    }
}
