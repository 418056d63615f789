/*
 * Nested helper classes each hold values that their instance methods use as LINQ predicates:
 * matching number fields by field name, fields by chapter text, bookmarks by position or name, and
 * image paths by content or export list. Callers must set the public fields before passing a
 * method as a delegate, because every predicate reads them on each call.
 * OutputJsbZhpgf2State.HandleExport is the one working routine. It strips headers, footers and
 * tracked changes from the document, then turns each table that contains a named target into JPEG
 * files by way of an intermediate PDF. DocumentUpdateHandler only gathers shared document, XML and
 * bookmark state here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TXTextControl;
using System.Drawing;
using System.Xml;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.Common;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Text;

namespace FileVerification.Business.TxFileUpdate.RalvaDex
{
    public partial class TxFileUpdate_RalvaDex
    {
        /// <summary>
        /// 按域代码匹配数字字段
        /// </summary>
        private sealed class FieldCodeFilter
        {
            public string fieldCode;

            internal bool MatchesFieldCode(ProjectNumberInfo t)
            {
                // Plain string equality, so a difference in case or whitespace means no match.
                return t.WordFieldName == fieldCode;
            }
        }

        /// <summary>
        /// 按下一章节名称匹配域
        /// </summary>
        private sealed class ChapterFieldFilter
        {
            public List<KeyValueItem> chapters;
            public int Index;
            public Func<ApplicationField, bool> Predicate;

            internal bool MatchesChapterKey(ApplicationField x)
            {
                // Reads the entry after Index, so Index + 1 must be inside chapters, and that key
                // needs at least one underscore. For example, key "3_报价" compares against "报价"
                // after Helper.TrimAll on both sides. Fields with empty text never match.
                return !string.IsNullOrEmpty(x.Text) && Helper.TrimAll(x.Text) == Helper.TrimAll(chapters[Index + 1].Key.Split('_')[1]);
            }
        }

        /// <summary>
        /// 按章节名称匹配域
        /// </summary>
        private sealed class ChapterInfo
        {
            public string chapterName;

            internal bool MatchesChapterName(ApplicationField x)
            {
                // Both sides pass through Helper.TrimAll before comparing, and a field with null
                // or empty text is rejected before trimming.
                return !string.IsNullOrEmpty(x.Text) && Helper.TrimAll(x.Text) == Helper.TrimAll(chapterName);
            }
        }

        /// <summary>
        /// 判断书签是否在表格范围内
        /// </summary>
        private sealed class TableBoundsFilter
        {
            public int tableStart;
            public int tableEnd;

            internal bool IsInTableBounds(DocumentTarget x)
            {
                // Both bounds are inclusive and only the target's Start is tested. With tableStart
                // 100 and tableEnd 250, a target at 250 matches and one at 251 does not.
                return x.Start >= tableStart && x.Start <= tableEnd;
            }
        }

        /// <summary>
        /// 判断位置是否在指定位置之后
        /// </summary>
        private sealed class ImagePosition
        {
            public int position;

            internal bool IsAtOrAfterPosition(TextSpan<int, int> x)
            {
                // Inclusive, so a span starting exactly at position is kept.
                return x.Start >= position;
            }
        }

        /// <summary>
        /// 按域参数匹配书签
        /// </summary>
        private sealed class ApplicationFieldItem
        {
            public ApplicationField Item;

            internal bool MatchesItemTarget(DocumentTarget x)
            {
                // Needs at least two parameters on the field; the second one is joined with a
                // fixed string-table suffix and compared exactly with the target name.
                return x.TargetName == Item.Parameters[1] + StringResources.StringTable.qXxbNQTWdV(1202);
            }
        }

        /// <summary>
        /// 过滤图片文件
        /// </summary>
        private sealed class ContentChunk
        {
            public string contentValue;
            public List<string> expImages;

            internal bool IsNotInContent(string x)
            {
                // Only the file name part is searched. "C:\img\a1.png" is tested as "a1.png" with
                // a case-sensitive substring check.
                return !contentValue.Contains(Path.GetFileName(x));
            }

            internal bool IsNotExported(string x)
            {
                // Whole-path equality, so the same file written with a different path form is not
                // treated as exported.
                return !expImages.Contains(x);
            }
        }

        /// <summary>
        /// 已报价表格转图片
        /// </summary>
        private sealed class OutputJsbZhpgf2State
        {
            public BidderFileInfo prjFileInfo;
            public ServerTextControl textControl;

            internal void HandleExport(object o, EventArgs e)
            {
                // Headers and footers would otherwise appear in the exported table images.
                textControl.HeadersAndFooters.Remove(HeaderFooterType.All);

                //去掉修订操作
                textControl.SelectAll();
                textControl.Selection.TextBackColor = Color.Transparent;
                // TextControl collections are 1-based. Removing from the last entry down keeps the
                // indexes of entries not yet visited valid; the true argument accepts each change.
                for (int i = textControl.TrackedChanges.Count; i >= 1; i--)
                {
                    textControl.TrackedChanges.Remove(textControl.TrackedChanges[i], true);
                }
                textControl.Selection.Length = 0;

                #region 已报价表格转图片

                List<DocumentTarget> documentTargets = textControl.DocumentTargets.Cast<DocumentTarget>().Where(DelegateCache.Instance.IsAnyNamedTarget).ToList();
                // A new Guid folder per call keeps runs apart. BaseDir "D:\p\bid\" gives
                // "D:\p\Export\{guid}". If no parent exists, the path begins with "\Export".
                string exportDir = $"{Directory.GetParent(Path.GetDirectoryName(prjFileInfo.BaseDir))?.ToString()}\\Export\\{Guid.NewGuid()}";
                if (!Directory.Exists(exportDir))
                    Directory.CreateDirectory(exportDir);
                // The table image folder is emptied on every run, so images from an earlier run do
                // not remain beside new ones.
                string testPath = Path.Combine(prjFileInfo.BaseDir, "表格");
                if (!Directory.Exists(testPath))
                    Directory.CreateDirectory(testPath);
                else
                {
                    FileHelper.ClearDir(testPath);
                }
                // Tables are visited from last to first using 1-based indexes.
                for (int i = textControl.Tables.Count; i > 0; i--)
                {
                    TableBoundsMatcher matcher = new TableBoundsMatcher();
                    Table table = textControl.Tables[i];
                    matcher.tableStart = table.Cells[1, 1].Start;
                    int selstart = matcher.tableStart, sellength = -1;
                    // The range runs from the first cell's start to the last cell's start, so it
                    // is matched against target starts inside that span.
                    matcher.tableEnd = table.Cells[table.Rows.Count, table.Columns.Count].Start;
                    // Tables without a named target are skipped; the target's name later names the
                    // image files.
                    DocumentTarget startTag = documentTargets.FirstOrDefault(matcher.IsInTableRange);
                    if (startTag == null)
                        continue;

                    #region 向上检查，表格上一段为边框则一起转出图片

                    Page page = textControl.GetPages().GetItem(matcher.tableStart);
                    // Starts at the paragraph just before the one holding the table's first
                    // position, then walks backwards but stays on the table's page.
                    int pn = textControl.Paragraphs.GetItem(matcher.tableStart).Number - 1;//段落序号
                    bool addBefore = false;
                    for (; pn > 0; pn--)
                    {
                        Paragraph para = textControl.Paragraphs[pn];
                        // The loop stops at the first paragraph that begins before the page start.
                        if (para.Start < page.Start - 1)//页首
                            break;
                        //边框字符：“┄”，楔形文字里有的：“════”
                        if (para.Text.Trim().StartsWith("┄") || para.Text.Trim().EndsWith("┄"))
                        {
                            addBefore = true;
                            selstart = para.Start - 1;
                            // The length runs from selstart to the end of the table's last cell,
                            // so the last cell's content is included.
                            sellength = matcher.tableEnd + table.Cells[table.Rows.Count, table.Columns.Count].Length - selstart;
                            break;
                        }
                    }

                    #endregion

                    #region 向下检查，如果下一段为边框，则一起转出图片
                    // Scans forward from the paragraph after the table's last cell up to the
                    // paragraph at the end of that page.
                    Page npage = textControl.GetPages().GetItem(matcher.tableEnd);
                    int npn = textControl.Paragraphs.GetItem(matcher.tableEnd).Number + 1;
                    int nposEnd = textControl.Paragraphs.GetItem(npage.Start + npage.Length).Number;//段落结束
                    bool addNext = false;
                    for (; npn <= nposEnd; npn++)
                    {
                        Paragraph para = textControl.Paragraphs[npn];
                        if (para.Start > npage.Start + npage.Length)
                            break;
                        // Empty paragraphs are stepped over; the first non-empty one ends the scan
                        // unless it starts with the border character.
                        var ptext = para.Text.Trim();
                        //边框字符：“┄”，楔形文字里有的：“════”
                        if (ptext.StartsWith("┄"))
                        {
                            addBefore = true;
                            // Measured from selstart, so if an upper border was found the
                            // selection covers both borders and the table.
                            sellength = para.Start + para.Length - selstart;
                            break;
                        }
                        //如果非空则放弃向下预判断
                        else if (!string.IsNullOrEmpty(ptext))
                            break;
                    }
                    #endregion

                    // Without a border the plain table selection is used.
                    if (addBefore || addNext)
                        textControl.Select(selstart, sellength);
                    else
                        table.Select();

                    // The selection is copied into a fresh control and saved as PDF, so Aspose can
                    // render each page on its own.
                    textControl.Selection.Save(out byte[] data, BinaryStreamType.InternalUnicodeFormat);
                    int PageNumber = 1;
                    using (ServerTextControl tx = new ServerTextControl())
                    {
                        tx.Create();
                        tx.Load(data, BinaryStreamType.InternalUnicodeFormat);
                        string imgOutPath = Path.Combine(exportDir, $"{Guid.NewGuid()}.docx");
                        tx.Save(imgOutPath, StreamType.AdobePDF);
                        using (var test = new Aspose.Pdf.Document(imgOutPath))
                        {
                            var jpegDevice = new JpegDevice(new Resolution(96));
                            // Pages are deleted from the highest number down so that deletions do
                            // not renumber pages still to be checked.
                            foreach (var p in test.Pages.OrderByDescending(DelegateCache.Instance.GetPageNumberAlt).ToArray())
                            {
                                if (p.IsBlank(1))
                                {
                                    test.Pages.Delete(p.Number);
                                }
                            }
                            foreach (Aspose.Pdf.Page page1 in test.Pages)
                            {

                                if (!page1.IsBlank(1))
                                {
                                    TextAbsorber absorber = new TextAbsorber();
                                    page1.Accept(absorber);
                                    var ts = absorber.Text.TrimStart();
                                    //删除重复的表头
                                    if (string.IsNullOrEmpty(ts) || !Helper.TrimAll(ts).StartsWith("投标人名称："))
                                    {
                                        // A suffix is added only when the PDF still has more than
                                        // one page after blank removal. The second written image
                                        // gets "002".
                                        var pno = test.Pages.Count > 1 ? PageNumber.ToString().PadLeft(3, '0') : "";
                                        var name = startTag.TargetName;
                                        if (name == "已报价表格")
                                        {
                                            name = "管理费和利润报价表";
                                        }
                                        // FileMode.Create overwrites an existing file of the same
                                        // name, so tables sharing a target name replace each
                                        // other's images.
                                        using (var outStream =
                                        new FileStream(
                                            $"{Path.Combine(testPath, $"{name}{pno}.jpg")}",
                                            FileMode.Create))
                                        {
                                            jpegDevice.Process(page1, outStream);
                                            outStream.Close();
                                            outStream.Dispose();
                                        }
                                        PageNumber++;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 判断书签是否在表格范围内
        /// </summary>
        private sealed class TableBoundsMatcher
        {
            public int tableStart;
            public int tableEnd;

            internal bool IsInTableRange(DocumentTarget x)
            {
                // Same inclusive start-only test as TableBoundsFilter; HandleExport fills a new
                // instance for each table.
                return x.Start >= tableStart && x.Start <= tableEnd;
            }
        }

        /// <summary>
        /// 设置校验界面参数
        /// </summary>
        private sealed partial class DocumentUpdateHandler
        {
            /// <summary>
            /// These fields are only declared here; their values must be assigned before any member
            /// that reads them runs.
            /// </summary>
            public BidderFileInfo prjFileInfo;
            public IWordOperate wordOperate;
            public XmlDocument doc;
            public XmlNode swhjsNode;
            public string bidFileXmlPath;
            public bool IsZhpgf;
            public ServerTextControl textControl;
            public List<DocumentTarget> bookmarks;
        }
    }
}
