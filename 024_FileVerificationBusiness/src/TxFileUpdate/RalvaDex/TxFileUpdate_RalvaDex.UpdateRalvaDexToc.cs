/*
 * Strips the document of headers, footers, text background colour and tracked changes, then
 * exports some of its tables as JPEG images. Each table that contains a target accepted by
 * DelegateCache.Instance.IsExcludedTarget is selected. The selection can also take in a
 * "{{image}}表格" caption above it and a "{{image}}:图片" label below it, when these are on the same
 * page. The selection is copied as Word data into a second ServerTextControl and saved as a PDF in
 * a GUID-named temporary folder. Aspose.Pdf then renders each PDF page as a JPEG into
 * BaseDir\附件资料, named after the target.
 */
using Autofac;
using Aspose.Pdf;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Text;
using FileVerification.Common;
using FileVerification.DataService;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.RalvaDex
{
    public partial class TxFileUpdate_RalvaDex
    {
        public void UpdateRalvaDexToc(ServerTextControl textControl, BidderFileInfo prjFileInfo)
        {
            textControl.HeadersAndFooters.Remove(HeaderFooterType.All);

            textControl.SelectAll();

            // 目录中段落颜色取消以后，正文中的文字不会再有古怪的颜色存在
            textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;

            // 删除所有修订记录
            var trackChangesCount = textControl.TrackedChanges.Count;
            // Tracked changes are indexed from 1, and removal runs from the highest index down so
            // that the indices of changes not yet removed stay valid.
            for (int i = trackChangesCount; i >= 1; i--)
            {
                textControl.TrackedChanges.Remove(textControl.TrackedChanges[i], true);
            }

            // 点一下，不然双击目录中的条目会选中一段文字，不可用
            textControl.Selection.Length = 0;

            var all = textControl.DocumentTargets.Cast<DocumentTarget>();
            // The list is built once and then searched for every table.
            var ls = all.Where(DelegateCache.Instance.IsExcludedTarget).ToList();

            // With BaseDir "D:\p\bid\", GetDirectoryName gives "D:\p\bid" and its parent is
            // "D:\p", so PDFs go to "D:\p\fj_tmp_<guid>\"; the GUID makes the folder new on each
            // call.
            string tmpDir = Directory.GetParent(Path.GetDirectoryName(prjFileInfo.BaseDir)) + $"\\fj_tmp_{Guid.NewGuid().ToString()}\\";
            // 保存fj目录下所有的文件
            if (!Directory.Exists(tmpDir))
            {
                Directory.CreateDirectory(tmpDir);
            }

            var saveDir = Path.Combine(prjFileInfo.BaseDir, $@"附件资料");
            if (!Directory.Exists(saveDir))
            {
                Directory.CreateDirectory(saveDir);
            }
            else
            {
                // FileHelper.ClearDir runs only when the output folder already exists; a newly
                // created folder starts empty.
                FileHelper.ClearDir(saveDir);
            }

            // 按照表格位置取整个图片，按每页保存图片
            for (int i = textControl.Tables.Count; i > 0; i--)
            {
                // Tables are indexed from 1 to Count and are walked from last to first.
                var table = textControl.Tables[i];
                var tableStart = table.Cells[1, 1].Start;
                var startPos = tableStart - 1;
                var length = -1;
                // tableEnd is the start of the bottom-right cell, not its end, so a target matches
                // only if it starts between the first cell's start and that position.
                var tableEnd = table.Cells[table.Rows.Count, table.Columns.Count].Start;

                // Only the first matching target names the images; any others in the same table
                // are ignored.
                var target = ls.FirstOrDefault(x => x.Start >= tableStart && x.Start <= tableEnd);

                if (target != null)
                {
                    // The caption search below does not go back past the start of the page holding
                    // the table's first cell.
                    var page = textControl.GetPages().GetItem(tableStart);

                    // 如果表格标题与表格之间还存在文字，则将文字与表格一起取出来
                    var paraNum = textControl.Paragraphs.GetItem(tableStart).Number - 1;
                    var find = false;
                    // 判断上一段是否是表格，如果包含了表格则复制上一段与表格
                    for (; paraNum > 0; paraNum--)
                    {
                        var preData = textControl.Paragraphs[paraNum];
                        if (preData.Start < page.Start - 1)
                        {
                            break;
                        }
                        var text = preData.Text.Trim();
                        if (text.StartsWith(@"{{image}}表格") || text.EndsWith(@"{{image}}表格"))
                        {
                            find = true;
                            // The selection starts one position before the caption paragraph. With
                            // a caption starting at 101 and tableEnd 500, this selects from 100
                            // through the end of the last cell.
                            startPos = preData.Start - 1;
                            length = tableEnd + table.Cells[table.Rows.Count, table.Columns.Count].Length - preData.Start;
                            break;
                        }
                    }

                    // 判断表格后一段如果是{{image}}:图片333，则复制
                    var pageAfter = textControl.GetPages().GetItem(tableEnd);
                    // The label search begins at the paragraph after the one holding the last
                    // cell, and stops at the last paragraph of that cell's page.
                    var paraNumAfter = textControl.Paragraphs.GetItem(tableEnd).Number + 1;
                    var pageEndNumAfter = textControl.Paragraphs.GetItem(pageAfter.Start + pageAfter.Length).Number;
                    var findAfter = false;
                    for (; paraNumAfter <= pageEndNumAfter; paraNumAfter++)
                    {
                        var afterData = textControl.Paragraphs[paraNumAfter];
                        if (afterData.Start > pageAfter.Start + pageAfter.Length)
                        {
                            break;
                        }
                        var text = afterData.Text.Trim();
                        // Empty paragraphs are skipped; the first non-empty paragraph that is not
                        // a label ends the search.
                        if (text.StartsWith("{{image}}:图片"))
                        {
                            find = true;
                            // This keeps startPos, whether or not a caption was found. With no
                            // caption, tableStart 101 gives startPos 100, and a label at 520 of
                            // length 10 gives length 430, selecting 100 through 530.
                            length = afterData.Start + afterData.Length - startPos;
                            break;
                        }
                        else if (!string.IsNullOrEmpty(text))
                        {
                            break;
                        }
                    }

                    if (find || findAfter)
                    {
                        // Without a caption or label, only the table itself is selected.
                        textControl.Select(startPos, length);
                    }
                    else
                    {
                        table.Select();
                    }

                    // The selection is passed as Word binary data so that it can be loaded and
                    // rendered as a standalone document.
                    textControl.Selection.Save(out byte[] packedData, BinaryStreamType.MSWord);
                    var page_num = 1;
                    using (ServerTextControl text_control1 = new ServerTextControl())
                    {
                        text_control1.Create();
                        text_control1.Load(packedData, BinaryStreamType.MSWord);

                        // Save file as pdf format
                        string saveFile = Path.Combine(tmpDir, Guid.NewGuid().ToString() + ".pdf");
                        text_control1.Save(saveFile, StreamType.AdobePDF);
                        using (Document doc = new Document(saveFile))
                        {
                            Aspose.Pdf.Devices.JpegDevice jpegDevice = new Aspose.Pdf.Devices.JpegDevice(new Aspose.Pdf.Devices.Resolution(96));

                            // 删除空白页，防止把附件封皮也保存下来的情况
                            var deleteBlankPages = doc.Pages.Where(x => x.IsBlank(1)).OrderByDescending(x => x.Number).ToArray();
                            // Pages are deleted from the highest number down, so deleting one does
                            // not renumber pages not yet deleted.
                            foreach (var blankPage in deleteBlankPages)
                            {
                                doc.Pages.Delete(blankPage.Number);
                            }
                            foreach (Aspose.Pdf.Page page1 in doc.Pages)
                            {
                                if (!page1.IsBlank(1))
                                {
                                    TextAbsorber absorber = new TextAbsorber();
                                    page1.Accept(absorber);
                                    var text = absorber.Text.TrimStart();
                                    // A page whose text, after Helper.TrimAll, starts with
                                    // "{{image}}资料共" produces no image and does not advance
                                    // page_num.
                                    if (string.IsNullOrEmpty(text) || !Helper.TrimAll(text).StartsWith("{{image}}资料共"))
                                    {
                                        // Count is taken after blank pages are removed. If three
                                        // pages remain for target "X", the files are X001.jpg,
                                        // X002.jpg and X003.jpg; a single page gives X.jpg.
                                        string pageStrNum = doc.Pages.Count > 1 ? page_num.ToString().PadLeft(3, '0') : "";

                                        // 处理图片为投标保证金时出现的目录中查找不到的问题
                                        var targetName = target.TargetName;
                                        if (targetName == "投标保证金")
                                        {
                                            targetName = "投标保证金缴纳";
                                        }

                                        // FileMode.Create replaces any file of the same name, so a
                                        // later table with the same target name overwrites an
                                        // earlier image.
                                        using (FileStream fileStream = new FileStream(Path.Combine(saveDir, $"{targetName}{pageStrNum}.jpg"), FileMode.Create))
                                        {
                                            jpegDevice.Process(page1, fileStream);
                                            fileStream.Close();
                                            fileStream.Dispose();
                                        }
                                        page_num++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
