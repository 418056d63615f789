/*
 * Cleans up and exports Word documents with a TX Text Control server instance, and replaces
 * matched text with an image through an Aspose.Words replace callback. ExportDoc loads a file and
 * strips headers, footers and links. It then saves either the whole document or only the span
 * between a pair of named targets, and can drop the first page of that span. Other static helpers
 * strip tracked changes, normalise newlines for Aspose, copy paragraph formats and fix image
 * spacing and scale. The nested handler splits text runs so a match lying across several runs can
 * be removed exactly and an image put in its place.
 */
using Aspose.Words;
using Aspose.Words.Replacing;
using FileVerification.Business.Interface;
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TXTextControl;
using HeaderFooterType = TXTextControl.HeaderFooterType;
using Image = TXTextControl.Image;
using Paragraph = TXTextControl.Paragraph;
using ParagraphFormat = TXTextControl.ParagraphFormat;

namespace FileVerification.WPFBase.Word
{
    public partial class WordOperate : IWordOperate
    {
        /// <summary>
        /// 文件中有損壞頁、內容驗證失敗、文件下所有對象未分類列示內容驗證文件，通過該方法
        /// 匯出文件，可選擇刪除《驗證報告》標題頁
        /// </summary>
        /// <param name="souceFileName">源文件de完整路徑名稱</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportDoc(string souceFileName, string targetName, string bookmark, DocType docType = DocType.Word, bool isRemoveTitlePage = false)
        {
            // The control is disposed at the end of the using block, so every save has to happen
            // inside it.
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream stream = new FileStream(souceFileName, FileMode.Open, FileAccess.ReadWrite))
                {
                    // The source is always read as WordProcessingML, whatever format docType asks
                    // for on output.
                    tx.Load(stream, StreamType.WordProcessingML);
                    stream.Close();
                }

                // Every header and footer is removed before export, so none of them reaches the
                // saved file.
                tx.HeadersAndFooters.Remove(HeaderFooterType.All);
                //專門處理，連結類，是虛擬的，沒有實際內容的。
                foreach (DocumentLink documentLink in tx.DocumentLinks.Cast<DocumentLink>().ToArray())
                {
                    // Start, text and the first character's font are captured before removal,
                    // because the link object is gone once it is removed.
                    var documentLinkStart = documentLink.Start;
                    var documentLinkText = documentLink.Text;
                    tx.Select(documentLink.Start, 1);
                    string name = tx.Selection.FontName;
                    int fontSize = tx.Selection.FontSize;
                    bool isBold = tx.Selection.Bold;
                    tx.DocumentLinks.Remove(documentLink);
                    // The text is put back one position before the link's recorded start, then
                    // given the captured font name, size and bold flag, so the words stay but the
                    // link does not.
                    tx.InputPosition = new InputPosition(documentLinkStart - 1);
                    tx.Selection.Text = documentLinkText;
                    tx.Selection.FontName = name;
                    tx.Selection.FontSize = fontSize;
                    tx.Selection.Bold = isBold;
                    // Collapsing the selection means the next loop pass and the later save do not
                    // act on the text just inserted.
                    tx.Selection.Length = 0;
                }
                // ToArray takes a snapshot because removing links changes the live collection
                // while it is being walked.
                foreach (HypertextLink link in tx.HypertextLinks.Cast<HypertextLink>().ToArray())
                {
                    tx.HypertextLinks.Remove(link, true);
                }

                // With no bookmark the whole cleaned document is saved and the method returns
                // true. Word maps to WordProcessingML, PDF to AdobePDF, and any other DocType to
                // InternalUnicodeFormat.
                if (string.IsNullOrEmpty(bookmark))
                {
                    tx.Save(targetName, docType == DocType.Word ? StreamType.WordProcessingML :
                        docType == DocType.PDF ? StreamType.AdobePDF :
                        StreamType.InternalUnicodeFormat);
                    return true;
                }
                var docs = tx.DocumentTargets.Cast<DocumentTarget>();
                // A section is marked by two targets named bookmark plus "Begin" and bookmark plus
                // "End". If either is missing, nothing is saved and the method falls through to
                // return false.
                var sourceBookmarkBegin = docs.FirstOrDefault(x => x.TargetName == bookmark + "Begin");
                var sourceBookmarkEnd = docs.FirstOrDefault(x => x.TargetName == bookmark + "End");
                if (sourceBookmarkBegin != null && sourceBookmarkEnd != null)
                {
                    // The selection length stops two positions short of the End target. For
                    // example, Begin at 100 and End at 400 gives a length of 298 from position
                    // 100.
                    SetSelection(tx, sourceBookmarkBegin.Start, sourceBookmarkEnd.Start - sourceBookmarkBegin.Start - 2, false);
                    if (isRemoveTitlePage == true)
                    {
                        using (ServerTextControl newT = new ServerTextControl())
                        {
                            newT.Create();
                            // The selection is moved through a WordProcessingML byte array into a
                            // fresh control, so the first page can be removed without touching the
                            // source document.
                            tx.Selection.Save(out var a, BinaryStreamType.WordProcessingML);
                            newT.Load(a, BinaryStreamType.WordProcessingML);
                            RemovePage(newT, 1, false);
                            newT.Save(targetName, docType == DocType.Word? StreamType.WordProcessingML:
                                docType == DocType.PDF?  StreamType.AdobePDF:
                                StreamType.InternalUnicodeFormat);
                        }
                    }
                    else
                    {
                        tx.Selection.Save(targetName, docType == DocType.Word ?  StreamType.WordProcessingML : 
                                 docType == DocType.PDF?StreamType.AdobePDF : 
                                 StreamType.InternalUnicodeFormat);
                    }

                    return true;
                }
            }

            // Reached only when a bookmark was given but its Begin or End target was not found.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveCurrentDocWithoutTrackChange(string txPath, string targetName)
        {
            using (ServerTextControl txMain = new ServerTextControl())
            {
                txMain.Create();
                using (FileStream stream = new FileStream(txPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    txMain.Load(stream, StreamType.WordProcessingML);
                    stream.Close();
                }
                // Removal runs from the highest index down, so the indices still to be visited
                // stay valid while items are removed.
                for (int i = txMain.TrackedChanges.Count; i >= 1; i--)
                {
                    txMain.TrackedChanges.Remove(txMain.TrackedChanges[i], true);
                }
                txMain.Save(targetName, StreamType.WordProcessingML);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AsposeNewLineFormat(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            // The order matters: replacing "\n" first would leave a stray "\r" in front of each
            // "\r\n" line break. For example, "a\r\nb" becomes "a", a line break, then "b". A lone
            // "\r" is left unchanged, and null or empty input is returned as it is.
            return str.Replace(System.Environment.NewLine, ControlChar.LineBreak).Replace("\r\n", ControlChar.LineBreak).Replace("\n", ControlChar.LineBreak);
        }

        /// <summary>
        /// 复制段落格式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ParagraphFormat CopyParagraphFormat(TXTextControl.Paragraph parag)
        {
            ParagraphFormat format1 = new ParagraphFormat();
            // AbsoluteLineSpacing is copied only when it is nonzero, so a zero source leaves the
            // new format's own default in place.
            if (parag.Format.AbsoluteLineSpacing != 0)
            {
                format1.AbsoluteLineSpacing = parag.Format.AbsoluteLineSpacing;
            }
            format1.Alignment = parag.Format.Alignment;
            format1.BottomDistance = parag.Format.BottomDistance;
            format1.KeepLinesTogether = parag.Format.KeepLinesTogether;
            format1.KeepWithNext = parag.Format.KeepWithNext;
            format1.LeftIndent = parag.Format.LeftIndent;
            format1.LineSpacing = parag.Format.LineSpacing;
            format1.PageBreakBefore = parag.Format.PageBreakBefore;
            format1.RightIndent = parag.Format.RightIndent;
            format1.FrameDistance = parag.Format.FrameDistance;
            format1.HangingIndent = parag.Format.HangingIndent;
            format1.Justification = parag.Format.Justification;
            format1.TabPositions = parag.Format.TabPositions;
            format1.TabTypes = parag.Format.TabTypes;
            format1.TopDistance = parag.Format.TopDistance;
            format1.FrameLineWidth = parag.Format.FrameLineWidth;
            format1.FrameLineColor = parag.Format.FrameLineColor;
            format1.Frame = parag.Format.Frame;
            format1.WidowOrphanLines = parag.Format.WidowOrphanLines;
            format1.Direction = parag.Format.Direction;
            format1.BackColor = parag.Format.BackColor;
            format1.FrameStyle = parag.Format.FrameStyle;
            return format1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ParagraphFormat CopyParagraphFormat(ParagraphFormat format)
        {
            // Unlike the Paragraph overload, this copy does not set AbsoluteLineSpacing at all.
            ParagraphFormat format1 = new ParagraphFormat
            {
                Alignment = format.Alignment,
                BottomDistance = format.BottomDistance,
                KeepLinesTogether = format.KeepLinesTogether,
                KeepWithNext = format.KeepWithNext,
                LeftIndent = format.LeftIndent,
                LineSpacing = format.LineSpacing,
                PageBreakBefore = format.PageBreakBefore,
                RightIndent = format.RightIndent,
                FrameDistance = format.FrameDistance,
                HangingIndent = format.HangingIndent,
                Justification = format.Justification,
                TabPositions = format.TabPositions,
                TabTypes = format.TabTypes,
                TopDistance = format.TopDistance,
                FrameLineWidth = format.FrameLineWidth,
                FrameLineColor = format.FrameLineColor,
                Frame = format.Frame,
                WidowOrphanLines = format.WidowOrphanLines,
                Direction = format.Direction,
                BackColor = format.BackColor,
                FrameStyle = format.FrameStyle
            };
            return format1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetImageLinespace(IFormattedText formattedText, int start, int end, int maxWidth = 0)
        {
            foreach (var image in formattedText.Images.Cast<Image>().ToArray())
            {
                // Both bounds are inclusive, so images placed exactly at start or at end are
                // processed too.
                if (image.TextPosition>=start && image.TextPosition<=end)
                {
                    SetInputPosition(formattedText, image.TextPosition);
                    // The spacing is set on the paragraph that holds the image, found by the
                    // image's text position.
                    formattedText.Paragraphs.GetItem(image.TextPosition).Format.LineSpacing = 100;
                    image.Moveable = false;
                    image.ExportMaxResolution = 96;
                    if (maxWidth > 0)
                    {
                        if (image.Size.Width > maxWidth)
                        {
                            // Integer percent scale: width 2000 with maxWidth 600 gives
                            // 600*100/2000 = 30. Applying it to both axes keeps the aspect ratio.
                            // Images no wider than maxWidth, or any image when maxWidth is 0 or
                            // less, keep their scaling.
                            int scal = maxWidth * 100 / image.Size.Width;
                            image.HorizontalScaling = scal;
                            image.VerticalScaling = scal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 以圖片替換匹配到的文字
        /// </summary>
        private class ReplaceWithImageHandler : IReplacingCallback
        {
            private string imagePath;

            /// <summary>
            /// Set to true once a replacement has been made, so the caller can tell whether any
            /// match was found.
            /// </summary>
            public bool IsReplaced { get; set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ReplaceWithImageHandler(string imagePath)
            {
                this.imagePath = imagePath;
                IsReplaced = false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            ReplaceAction IReplacingCallback.Replacing(ReplacingArgs args)
            {
                Aspose.Words.Document document = (Aspose.Words.Document)args.MatchNode.Document;
                Node currentNode = args.MatchNode;
                // A match that starts inside a run is split off first, so currentNode begins
                // exactly at the match.
                if (args.MatchOffset > 0)
                {
                    currentNode = SplitRun((Run)currentNode, args.MatchOffset);
                }

                List<Run> runs = new List<Run>();
                int remainingLength = args.Match.Value.Length;
                // Whole runs that fit inside the remaining match length are collected, skipping
                // non-run siblings. Example: a match of "ABC" in the run "xxABCyy" at offset 2 is
                // first split into "xx" and "ABCyy". "ABCyy" is longer than 3, so the loop adds
                // nothing, and the split below cuts it into "ABC" and "yy", leaving runs holding
                // only "ABC".
                while (remainingLength > 0 && currentNode != null && currentNode.GetText().Length <= remainingLength)
                {
                    runs.Add((Run)currentNode);
                    remainingLength -= currentNode.GetText().Length;
                    do
                    {
                        currentNode = currentNode.NextSibling;
                    } while (currentNode != null && currentNode.NodeType != NodeType.Run);
                }
                if (currentNode != null && remainingLength > 0)
                {
                    // The last run is cut so that it keeps only the matched tail; the rest moves
                    // to a clone after it.
                    SplitRun((Run)currentNode, remainingLength);
                    runs.Add((Run)currentNode);
                }

                DocumentBuilder builder = new DocumentBuilder(document);
                // The builder is placed at the last matched run, and a paragraph break puts the
                // image in a paragraph of its own.
                builder.MoveTo(runs[runs.Count - 1]);
                builder.InsertBreak(BreakType.ParagraphBreak);
                byte[] imageBytes = File.ReadAllBytes(imagePath);
                using (MemoryStream stream = new MemoryStream(imageBytes))
                {
                    using (System.Drawing.Image picture = System.Drawing.Image.FromStream(stream))
                    {
                        int width = picture.Width;
                        int height = picture.Height;
                        int maxSide = width > height ? width : height;
                        // Large images are shrunk only when the path ends with one of the two
                        // listed suffixes. Example: 3000 by 2000 gives maxSide 3000 and scale 0.5,
                        // so the compressed image is 1500 by 1000.
                        if (maxSide > 1500 && (imagePath.ToLower().EndsWith("image_ext_1") || imagePath.ToLower().EndsWith("image_ext_2")))
                        {
                            decimal scale = 1500.0m / maxSide;
                            builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                            builder.ParagraphFormat.LineSpacing = 12d;
                            byte[] compressed = Helper.CompressImage(imageBytes, 90, 256000, (int)(width * scale), (int)(height * scale));
                            builder.InsertImage(compressed);
                            builder.InsertBreak(BreakType.ParagraphBreak);
                            // The builder's line spacing is reset after the image, so text that
                            // follows uses the 16 value instead of the image spacing of 12.
                            builder.ParagraphFormat.LineSpacing = 16d;
                        }
                        else
                        {
                            builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                            builder.ParagraphFormat.LineSpacing = 12d;
                            builder.InsertImage(imageBytes);
                            builder.InsertBreak(BreakType.ParagraphBreak);
                            builder.ParagraphFormat.LineSpacing = 16d;
                        }
                        picture.Dispose();
                    }
                }

                IsReplaced = true;
                // The matched runs are removed by hand, and returning Skip stops Aspose from
                // applying its own replacement text.
                foreach (Run run in runs)
                {
                    if (run.ParentNode != null)
                    {
                        run.Remove();
                    }
                }
                return ReplaceAction.Skip;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static Run SplitRun(Run run, int position)
            {
                // A deep clone copies the run's formatting. The original keeps the first position
                // characters and the clone, inserted right after it, gets the rest; the clone is
                // returned.
                Run afterRun = (Run)run.Clone(true);
                if (run.ParentNode != null)
                {
                    run.ParentNode.InsertAfter(afterRun, run);
                    if (run.Text.Length > position)
                    {
                        afterRun.Text = run.Text.Substring(position);
                        run.Text = run.Text.Substring(0, position);
                    }
                }
                return afterRun;
            }
        }
    }
}
