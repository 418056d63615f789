using System.Windows.Input;
using FileVerification.WPFBase.KeyInput;
using FileVerification.WPFBase.Word;
using iTextSharp.text.pdf.parser;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    public class PdfKeywordAndGestureTests
    {
        private static TextRenderInfo Chunk(string text, float x, float y)
        {
            var baseline = new LineSegment(new Vector(x, y, 1), new Vector(x + 10, y, 1));
            var ascent = new LineSegment(new Vector(x, y + 10, 1), new Vector(x + 10, y + 10, 1));
            var descent = new LineSegment(new Vector(x, y - 2, 1), new Vector(x + 10, y - 2, 1));
            return new TextRenderInfo(text, baseline, ascent, descent, 3);
        }

        [Fact]
        public void KeywordSpreadOverChunksIsFoundAtItsFirstChunkInReadingOrder()
        {
            var strategy = new LocationTextExtractionStrategyEx();
            // Rendered out of order: the lower line and the end of the title come first.
            strategy.RenderText(Chunk("第一章", 100, 650));
            strategy.RenderText(Chunk("章", 120, 700));
            strategy.RenderText(Chunk("一", 110, 700));
            strategy.RenderText(Chunk("第", 100, 700));

            strategy.SearchKeywords("第 一章");

            var found = Assert.Single(strategy.TextLocationInfo);
            Assert.Equal("100,710,1", found.TopLeft.ToString());

            strategy.SearchKeywords("第二章");
            Assert.Empty(strategy.TextLocationInfo);
        }

        [Fact]
        public void GestureTextGivesModifiersAndKeysOfEachStep()
        {
            var gesture = (MultiKeyGesture)new MultiKeyGestureConverter().ConvertFrom("Ctrl+Shift+V, Alt+1");

            Assert.Equal(ModifierKeys.Control | ModifierKeys.Shift, gesture.KeySequences[0].Modifiers);
            Assert.Equal(Key.V, gesture.KeySequences[0].Keys[0]);
            Assert.Equal(ModifierKeys.Alt, gesture.KeySequences[1].Modifiers);
            Assert.Equal(Key.D1, gesture.KeySequences[1].Keys[0]);
        }
    }
}
