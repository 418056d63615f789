/*
 * Runs rule checks over selected pages of a PDF and marks offending text with translucent yellow
 * square annotations. The page-based methods take 1-based page numbers, parse each page and read
 * its full text through a TextPage. They then search that text with a regex, a substring test or a
 * text diff, so text offsets double as character indices for GetCharInfo. Flagged matches go
 * through AddTextHighlight, which gathers per-character boxes, merges them into one box per line
 * with MergeAdjacentRects and draws them with AddBackgroundToRects. A check that flags anything
 * returns Message "异常" with IsSuccess false; otherwise it returns a default response, sometimes
 * carrying the accepted matches.
 */
using foxit.pdf;
using foxit.common.fxcrt;
using System.Collections.Generic;
using Common;
using System.Text.RegularExpressions;
using System;
using foxit.pdf.annots;
using System.Text;
using System.Linq;
using RENLAVIK.ModelsDto;
using netcoreConsole;

public class PdfHighlighter
{

    /// <summary>
    /// 正则匹配文本并高亮显示
    /// </summary>
    /// <param name="pdfDocument"></param>
    /// <param name="pattern"></param>
    /// <param name="pageRange"></param>
    /// <returns></returns>
    public static ResponseInfoDto HighlightText(PDFDoc pdfDocument,
        string pattern, string compareText, List<int> pageRange)
    {
        // An empty pattern returns a default response at once, before any page is opened.
        if (string.IsNullOrEmpty(pattern))
        {
            return new ResponseInfoDto();
        }
        List<CheckDetailDto> results = new List<CheckDetailDto>();
        List<CheckDetailDto> rightresults = new List<CheckDetailDto>();
        if (pageRange != null)
        {
            // Page numbers in pageRange are 1-based and GetPage is given pageIndex - 1. A null
            // pageRange skips scanning entirely and yields a response with no details.
            foreach (int pageIndex in pageRange)
            {
                using var page = pdfDocument.GetPage(pageIndex - 1);
                page.StartParse((int)PDFPage.ParseFlags.e_ParsePageNormal, null, true);
                using var textPage = new TextPage(page, (int)TextPage.Flags.e_ParseTextNormal);
                // The text is read from character 0, so each Match.Index equals a character index
                // in this TextPage, which AddTextHighlight depends on.
                string pageText = textPage.GetChars(0, textPage.GetCharCount());
                MatchCollection matches = Regex.Matches(pageText, pattern);
                if (matches.Count > 0)
                {
                    foreach (Match m in matches)
                    {
                        // The match is normalised by ObjectConvert.ReplaceEmpty before comparing,
                        // so the comparison and the reported Text use the normalised word, while
                        // the highlight still covers the raw match span.
                        string word = ObjectConvert.ReplaceEmpty(m.Value);
                        // Every match that differs from compareText is flagged, and equal ones are
                        // kept as confirmations without a position.
                        if (word != compareText)
                        {
                            AddTextHighlight(results, pageIndex, page, textPage, m, word);
                        }
                        else
                        {
                            rightresults.Add(new CheckDetailDto { Page = pageIndex, Text = word, });
                        }

                    }
                }
            }
        }
        // One flagged match on any page makes the check fail, and then only the flagged matches
        // are returned and the confirmations are dropped.
        if (results.Count != 0)
        {
            return new ResponseInfoDto
            {
                Message = "异常",
                IsSuccess = false,
                CheckDetails = results,
            };
        }
        return new ResponseInfoDto { CheckDetails = rightresults };
    }

    /// <summary>
    /// 检查数字是否大于给定内容并高亮显示
    /// </summary>
    /// <param name="pdfDocument"></param>
    /// <param name="pattern"></param>
    /// <param name="compareText"></param>
    /// <param name="pageRange"></param>
    /// <param name="lessThan"></param>
    /// <returns></returns>
    public static ResponseInfoDto NumberCompareHighlightText(PDFDoc pdfDocument,
        string pattern, string compareText, List<int> pageRange, bool lessThan = true)
    {
        List<CheckDetailDto> results = new List<CheckDetailDto>();
        List<CheckDetailDto> rightresults = new List<CheckDetailDto>();
        string tenderContent = string.Empty;
        if (pageRange != null)
        {
            foreach (int pageIndex in pageRange)
            {
                using var page = pdfDocument.GetPage(pageIndex - 1);
                page.StartParse((int)PDFPage.ParseFlags.e_ParsePageNormal, null, true);
                using var textPage = new TextPage(page, (int)TextPage.Flags.e_ParseTextNormal);
                string pageText = textPage.GetChars(0, textPage.GetCharCount());
                MatchCollection matches = Regex.Matches(pageText, pattern);
                if (matches.Count > 0)
                {
                    foreach (Match m in matches)
                    {
                        string word = ObjectConvert.ReplaceEmpty(m.Value);
                        // With lessThan true the value must not exceed compareText. For
                        // compareText "100", a match of "120" is highlighted while "80" or "100"
                        // is accepted; with lessThan false the bound is reversed.
                        if (lessThan && ObjectConvert.ToDecimal(word) > ObjectConvert.ToDecimal(compareText))
                        {
                            AddTextHighlight(results, pageIndex, page, textPage, m, word);
                        }
                        else if (!lessThan && ObjectConvert.ToDecimal(word) < ObjectConvert.ToDecimal(compareText))
                        {
                            AddTextHighlight(results, pageIndex, page, textPage, m, word);
                        }
                        else
                        {
                            // Accepted numbers keep the box of their first character so callers
                            // can locate them, but no annotation is drawn for them.
                            var rect = textPage.GetCharInfo(m.Index).char_outbox;
                            rightresults.Add(new CheckDetailDto { Page = pageIndex, Text = word, Rectangle = new System.Drawing.Rectangle((int)rect.left, (int)rect.top, (int)rect.Width(), (int)rect.Height()) });
                        }
                        // tenderContent ends up holding the last matched word across all pages,
                        // flagged or not, and it is returned in both outcomes.
                        tenderContent = word;
                    }
                }
            }
        }
        if (results.Count != 0)
        {
            return new ResponseInfoDto
            {
                Message = "异常",
                IsSuccess = false,
                TenderContent = tenderContent,
                CheckDetails = results,
            };
        }
        return new ResponseInfoDto { TenderContent = tenderContent, CheckDetails = rightresults };
    }

    static public int GetNextChar(string text, int offset)
    {
        // Skips spaces, line breaks and the listed punctuation starting at offset, then returns
        // the index of the first other character, or -1 if only such characters remain; for
        // example, "、 x" from offset 0 gives 2.
        while (offset < text.Length && (text[offset] == ' ' || text[offset] == '\n' || text[offset] == '\r' || text[offset] == '、' ||
            text[offset] == '。' || text[offset] == '．' || text[offset] == '（' || text[offset] == '）'))
        {
            ++offset;
        }
        if (offset >= text.Length)
            return -1;
        return offset;
    }

    public static ResponseInfoDto CompareText(PDFDoc pdfDocument, string oringalText, List<int> pageRange)
    {
        bool isFirst = true;
        List<CheckDetailDto> results = new List<CheckDetailDto>();
        var pageSB = new StringBuilder();
        var charInfoList = new List<(TextPageCharInfo, PDFPage, int)>();
        foreach (int pageIndex in pageRange)
        {
            // Pages are not wrapped in using here because their objects are stored in charInfoList
            // and annotated after every page has been read; they are disposed explicitly further
            // down.
            var page = pdfDocument.GetPage(pageIndex - 1);
            page.StartParse((int)PDFPage.ParseFlags.e_ParsePageNormal, null, true);
            using var textpage = new TextPage(page, (int)TextPage.Flags.e_ParseTextNormal);
            string pageText = textpage.GetChars(0, textpage.GetCharCount());
            // When a page has more than one line, its last line is dropped before the rest is
            // rejoined, so the kept text is a prefix of the page text.
            var lines = pageText.Split('\n').ToList();
            if (lines.Count > 1)
            {
                lines.RemoveAt(lines.Count - 1);
            }
            pageText = string.Join("\n", lines);
            #region 获取每个字符的位置信息
            // One char info is stored for each kept character, so charInfoList stays index-aligned
            // with the joined pageSB text across pages: position k in the joined text maps to
            // charInfoList[k].
            for (int o = 0; o < pageText.Length; o++)
            {
                var outbox = textpage.GetCharInfo(o);
                charInfoList.Add((outbox, page, pageIndex));
            }
            #endregion
            pageSB.Append(pageText);
        }

        List<(RectF, PDFPage)> matchedRects = new List<(RectF, PDFPage)>();
        var pageStr = pageSB.ToString();
        // The first two characters of the expected text anchor where comparison starts in the
        // joined text. If they are absent, nothing is compared or highlighted and the method
        // returns a default response.
        var startChars = oringalText.Substring(0, 2);
        var offset = pageStr.IndexOf(startChars);
        if (offset >= 0)
        {
            // pageStr is cut at the anchor, so each index from CompareTexts is relative to the cut
            // string, and offset is added back when looking up charInfoList.
            pageStr = pageStr.Substring(offset);
            // "\r\n" pairs are removed from the expected text before comparing, and each index
            // that is yielded marks a character to highlight.
            foreach (var index in TextCompare.CompareTexts(oringalText.Replace("\r\n", ""), pageStr))
            {
                var charInfo = charInfoList[index + offset];
                matchedRects.Add((charInfo.Item1.char_outbox, charInfo.Item2));

                // Only the first yielded index becomes a CheckDetailDto, so a failing comparison
                // reports one location while every yielded character is still highlighted.
                if (isFirst)
                {
                    var rect = matchedRects[0].Item1;
                    results.Add(new CheckDetailDto()
                    {
                        Page = charInfo.Item3,
                        Text = pageStr[index].ToString(),
                        Rectangle = new System.Drawing.Rectangle((int)rect.left, (int)rect.top, (int)rect.Width(), (int)rect.Height()),
                    });
                }

                isFirst = false;
            }
            // Boxes are grouped by the page object stored with them. Pages without any highlighted
            // character are disposed at once, and each remaining page is disposed after its merged
            // line boxes are drawn.
            var charRectsGroup = matchedRects.GroupBy(o => o.Item2).ToList();
            var allCharPages = charInfoList.Where(c => !charRectsGroup.Select(g => g.Key).Contains(c.Item2)).Select(c => c.Item2)
                .Distinct().ToList();
            allCharPages.ForEach(p => p.Dispose());

            charRectsGroup.ForEach(g =>
            {
                var page = g.Key;
                var lineRects = MergeAdjacentRects(g.Select(c => c.Item1).ToList());
                AddBackgroundToRects(page, lineRects);
                page.Dispose();

            });
        }

        // Any yielded index at all makes the comparison fail.
        if (results.Count != 0)
        {
            return new ResponseInfoDto
            {
                Message = "异常",
                IsSuccess = false,
                CheckDetails = results
            };
        }
        return new ResponseInfoDto();
    }

    /// <summary>
    /// 检查对应文件中是否包含指定工序，并进行高亮
    /// </summary>
    /// <param name="pdfDocument"></param>
    /// <param name="content"></param>
    /// <param name="pageRange"></param>
    /// <returns></returns>
    public static ResponseInfoDto ContentExists(PDFDoc pdfDocument, string content, List<int> pageRange)
    {
        bool hasText = false;
        foreach (int pageIndex in pageRange)
        {
            using var page = pdfDocument.GetPage(pageIndex - 1);
            page.StartParse((int)PDFPage.ParseFlags.e_ParsePageNormal, null, true);
            using var textpage = new TextPage(page, (int)TextPage.Flags.e_ParseTextNormal);
            string pageText = textpage.GetChars(0, textpage.GetCharCount());
            // "\r\n" pairs are removed so that content broken across lines in the PDF still
            // matches, and the scan stops at the first page that contains it.
            if (pageText.Replace("\r\n", "").Contains(content))
            {
                hasText = true;
                break;
            }
        }
        // The check fails only when no page in the range contains the content.
        if (!hasText)
        {
            return new ResponseInfoDto() { Message = "异常", IsSuccess = false };
        }
        return new ResponseInfoDto();
    }

    /// <summary>
    /// 检查证书中是否存在空值
    /// </summary>
    /// <param name="pdfDocument"></param>
    /// <param name="pattern"></param>
    /// <param name="pageRange"></param>
    /// <returns></returns>
    public static ResponseInfoDto ContentIsEmpty(PDFDoc pdfDocument, string pattern, List<int> pageRange)
    {
        bool isSuccess = false;
        List<CheckDetailDto> results = new List<CheckDetailDto>();
        foreach (int pageIndex in pageRange)
        {
            using var page = pdfDocument.GetPage(pageIndex - 1);
            page.StartParse((int)PDFPage.ParseFlags.e_ParsePageNormal, null, true);
            using var textPage = new TextPage(page, (int)TextPage.Flags.e_ParseTextNormal);
            string pageText = textPage.GetChars(0, textPage.GetCharCount());
            MatchCollection matches = Regex.Matches(pageText, pattern);
            if (matches.Count > 0)
            {
                foreach (Match m in matches)
                {
                    // A match that becomes null or empty after ObjectConvert.ReplaceEmpty counts
                    // as a blank field and is highlighted, and the raw value is reported.
                    if (string.IsNullOrEmpty(ObjectConvert.ReplaceEmpty(m.Value)))
                    {
                        AddTextHighlight(results, pageIndex, page, textPage, m, m.Value);
                        isSuccess = true;
                    }
                }
            }
        }
        // isSuccess is set when at least one blank was found, and in that case the failure
        // response is returned.
        if (isSuccess)
        {
            return new ResponseInfoDto { Message = "异常", IsSuccess = false, CheckDetails = results };
        }
        return new ResponseInfoDto();
    }

    /// <summary>
    /// 检查是否存在指定用语
    /// </summary>
    /// <param name="pdfDocument"></param>
    /// <param name="pattern"></param>
    /// <param name="compareText"></param>
    /// <param name="matchMode"></param>
    /// <param name="pageRange"></param>
    /// <returns></returns>
    public static ResponseInfoDto ContainTextHighlight(PDFDoc pdfDocument, string pattern,
        List<string> compareText, MatchMode matchMode, List<int> pageRange)
    {
        List<CheckDetailDto> results = new List<CheckDetailDto>();
        List<string> foundLocations = new List<string>();
        if (pageRange != null)
        {
            foreach (int pageIndex in pageRange)
            {
                using var page = pdfDocument.GetPage(pageIndex - 1);
                page.StartParse((int)PDFPage.ParseFlags.e_ParsePageNormal, null, true);
                using var textPage = new TextPage(page, (int)TextPage.Flags.e_ParseTextNormal);
                string pageText = textPage.GetChars(0, textPage.GetCharCount());
                MatchCollection matches = Regex.Matches(pageText, pattern);
                if (matches.Count > 0)
                {
                    foreach (Match m in matches)
                    {
                        bool close = true;
                        string word = ObjectConvert.ReplaceEmpty(m.Value);
                        // In exact mode the normalised match must equal one of the compareText
                        // entries, and matched words go into foundLocations. In contained mode the
                        // match must contain every entry, and each missing entry goes into
                        // foundLocations instead.
                        switch (matchMode)
                        {
                            case MatchMode.exact:
                                close = compareText.Contains(word);
                                if (close)
                                {
                                    foundLocations.Add(word);
                                }
                                break;
                            case MatchMode.contained:
                                foreach (var text in compareText)
                                {
                                    if (!word.Contains(text))
                                    {
                                        close = false;
                                        foundLocations.Add(text);
                                    }
                                }
                                break;
                        }
                        if (!close)
                        {
                            AddTextHighlight(results, pageIndex, page, textPage, m, word);
                        }
                    }
                }
            }
        }
        if (results.Count != 0)
        {
            // In exact mode the message lists expected phrases that never matched; in contained
            // mode it lists the missing entries. Example: exact mode with compareText ["A","B"]
            // and matches "A" and "C" highlights "C", leaves foundLocations as ["A"], and sets
            // Message to "B".
            return
                new ResponseInfoDto
                {
                    Message = matchMode == MatchMode.exact
                    ? string.Join(",", compareText.Except(foundLocations))
                    : string.Join(",", foundLocations),
                    IsSuccess = false,
                    CheckDetails = results
                };
        }
        return new ResponseInfoDto();
    }

    private static void AddTextHighlight(List<CheckDetailDto> foundLocations, int pageIndex, PDFPage page, TextPage textPage, Match m, string word)
    {
        // m.Index is used directly as a TextPage character index, which holds because the searched
        // text was read from character 0.
        int start = m.Index;
        var rects = new List<RectF>();
        for (int i = start; i < start + m.Length; i++)
        {
            var charInfo = textPage.GetCharInfo(i);
            rects.Add(charInfo.char_outbox);
        }

        // A zero-length match produces a detail without a rectangle and draws nothing.
        if (rects.Count == 0)
        {
            foundLocations.Add(new CheckDetailDto { Page = pageIndex, Text = word });
            return;
        }

        var lineRects = MergeAdjacentRects(rects);
        AddBackgroundToRects(page, lineRects);

        // The reported rectangle is the first character's box, not the merged line box, and its
        // coordinates are truncated to int.
        var rect = rects[0];
        foundLocations.Add(new CheckDetailDto { Page = pageIndex, Text = word, Rectangle = new System.Drawing.Rectangle((int)rect.left, (int)rect.top, (int)rect.Width(), (int)rect.Height()) });
    }

    private static List<RectF> MergeAdjacentRects(List<RectF> rects)
    {
        var merged = new List<RectF>();
        if (rects.Count == 0) return merged;

        RectF current = rects[0];

        for (int i = 1; i < rects.Count; i++)
        {
            // 如果在一行
            if (Math.Abs(rects[i].top - current.top) < 2.0f)
            {
                // RectF takes left, bottom, right and top in that order, so the union takes the
                // minimum left and bottom and the maximum right and top.
                current = new RectF(
                    Math.Min(current.left, rects[i].left),
                    Math.Min(current.bottom, rects[i].bottom),
                    Math.Max(current.right, rects[i].right),
                    Math.Max(current.top, rects[i].top));
            }
            else
            {
                merged.Add(current);
                current = rects[i];
            }
        }

        // The last open line box is added after the loop, while an empty input has already
        // returned an empty list.
        merged.Add(current);
        return merged;
    }

    private static void AddBackgroundToRects(PDFPage page, List<RectF> rects)
    {
        // 背景高亮纯黄色
        foreach (RectF rect in rects)
        {
            // Boxes with a top of 0 or without a positive width are skipped and draw nothing.
            if (rect.top == 0 || rect.left >= rect.right)
            {
                continue;
            }
            // Each box becomes a square annotation with a yellow fill, a white border and 50%
            // opacity, so the text beneath stays readable.
            using var annot = page.AddAnnot(Annot.Type.e_Square, rect);
            Square squre = new Square(annot);
            squre.SetBorderColor(0xFFFFFF);
            squre.SetFillColor(0xFFFF00);
            squre.SetOpacity(0.5f);
            squre.Dispose();
        }
    }

    public static string GetMatchedText(PDFDoc pdfDocument, string startText, string endText, List<int> pageRange)
    {
        StringBuilder docText = new StringBuilder();
        bool isFirst = true;
        foreach (int pageIndex in pageRange)
        {
            using var page = pdfDocument.GetPage(pageIndex - 1);
            page.StartParse((int)PDFPage.ParseFlags.e_ParsePageNormal, null, true);
            using var textPage = new TextPage(page, (int)TextPage.Flags.e_ParseTextNormal);
            string pageText = textPage.GetChars(0, textPage.GetCharCount());
            // Pages are appended up to, but not including, the second page that contains "第二章";
            // the first such page is included.
            if (pageText.Contains("第二章"))
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    break;
                }
            }
            docText.Append(pageText);
        }
        var docStr = docText.ToString();
        int start = docStr.IndexOf(startText);
        //  文档中未找到开始匹配文本，直接返回
        if (start == -1)
        {
            return string.Empty;
        }
        // The end text is searched only after the start text, and the result includes both markers
        // and is trimmed. Example: a start at 10 with a startText of length 3 and an end at 20
        // with an endText of length 2 returns 12 characters from index 10.
        int end = docStr.IndexOf(endText, start + startText.Length);
        //  文档中未找到结束匹配文本，直接返回
        if (end == -1)
        {
            return string.Empty;
        }

        return docStr.Substring(start, (end - start) + endText.Length).Trim();
    }
}
