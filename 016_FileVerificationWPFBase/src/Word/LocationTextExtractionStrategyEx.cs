/*
 * Collects each text chunk that iTextSharp reports while parsing a page, then searches the
 * collected chunks for one keyword that may span several consecutive chunks. RenderText has to
 * run, through a parser driving this strategy, before SearchKeywords, because the search reads
 * only LocationResult. A hit goes into TextLocationInfo as a TextInfoEx built from the chunk where
 * the match starts, and only the first hit is kept.
 */
using FileVerification.Common;
using iTextSharp.text.pdf.parser;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPFBase.Word
{
    public class LocationTextExtractionStrategyEx : LocationTextExtractionStrategy
    {
        public List<TextChunkEx> LocationResult;
        public List<TextInfoEx> TextLocationInfo;

        public LocationTextExtractionStrategyEx()
        {
            LocationResult = new List<TextChunkEx>();
            TextLocationInfo = new List<TextInfoEx>();
        }

        /// <summary>
        /// Records the text, baseline ends, space width and ascent/descent lines; the base
        /// implementation is not called, so chunks accumulate only in LocationResult.
        /// </summary>
        public override void RenderText(TextRenderInfo renderInfo)
        {
            LineSegment segment = renderInfo.GetBaseline();
            TextChunkEx location = new TextChunkEx(renderInfo.GetText(), segment.GetStartPoint(), segment.GetEndPoint(), renderInfo.GetSingleSpaceWidth(), renderInfo.GetAscentLine(), renderInfo.GetDescentLine());
            LocationResult.Add(location);
        }

        public void SearchKeywords(string sKeyword)
        {
            sKeyword = Helper.TrimAll(sKeyword);
            var keywordLength = sKeyword.Length;
            var keywordChars = sKeyword.ToList();

            // Snapshot taken so that, if Sort (via TextChunkEx.CompareTo) throws, the search still
            // runs on the order the chunks arrived in.
            var temp = LocationResult.ToArray();
            try
            {
                LocationResult.Sort();
            }
            catch
            {
                LocationResult = temp.ToList();
            }
            TextLocationInfo.Clear();
            var textInfo = new TextInfoEx();
            if (LocationResult == null || !LocationResult.Any())
            {
                return;
            }
            for (int index = 0; index < LocationResult.Count; index++)
            {
                string temptext = string.Empty;
                if (LocationResult[index].Text.StartsWith(keywordChars[0].ToString()))
                {
                    if (keywordLength > 1)
                    {
                        // Example for keyword "AB" with chunks "A","B": "A" is shorter than the
                        // keyword and contained in it, so the loop goes on; "AB" reaches length 2
                        // and contains the keyword, so chunk "A" is appended. At most twice the
                        // keyword length chunks are joined, stopping at the list end.
                        for (int i = 0; i < keywordChars.Count * 2 && LocationResult.Count != index + i; i++)
                        {
                            temptext += Helper.TrimAll(LocationResult[index + i].Text);
                            if (temptext.Length >= keywordLength)
                            {
                                if (!temptext.Contains(sKeyword))
                                {
                                    break;
                                }

                                textInfo.AppendText(LocationResult[index]);
                                break;
                            }

                            if (!sKeyword.Contains(temptext))
                            {
                                break;
                            }
                        }

                    }
                    else
                    {
                        temptext = Helper.TrimAll(LocationResult[index].Text);
                        textInfo.AppendText(LocationResult[index]);
                    }

                    // Returns on the first match, so TextLocationInfo holds at most one entry;
                    // otherwise textInfo is replaced so a chunk appended in a failed attempt does
                    // not carry into the next one.
                    if (!string.IsNullOrWhiteSpace(textInfo.Text) && temptext.Contains(sKeyword))
                    {
                        TextLocationInfo.Add(textInfo);
                        return;
                    }

                    textInfo = new TextInfoEx();
                }
            }
        }
    }
}
