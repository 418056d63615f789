/*
 * Builds one finished PDF from a project's Word and PDF documents. Each document is converted into
 * a bookmarked PDF, and the results are merged with attached Word or PDF files spliced in where
 * placeholder text lands. A table of contents is rendered and inserted, the outline tree is
 * rebuilt from the template tree, and a last pass adds contents links, image watermarks and page
 * footers. GenerateProjectToPdf runs these stages in that order, and each stage hands its result
 * to the next as a GUID-named temporary PDF. Bookmark data travels in strings joined by '_' (such
 * as Idx_Name_x_y or Name_page), and outline targets are 'page XYZ x y 0' strings whose page
 * number every stage that adds pages in front of them must shift.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.util;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using iTextSharp.text.pdf.parser;
using TXTextControl;
using Color = System.Drawing.Color;
using Document = iTextSharp.text.Document;
using Font = iTextSharp.text.Font;
using Image = iTextSharp.text.Image;
using PageSize = iTextSharp.text.PageSize;
using Paragraph = iTextSharp.text.Paragraph;

namespace FileVerification.WPFBase.Word
{
    /// <summary>
    /// Holds no fields. Every member except GenerateProjectToPdf is static, so all state passes
    /// through parameters, ref and out values, and the temporary files written between stages.
    /// GenerateProjectToPdf is the IPdfOperate entry point and the only caller of the private
    /// stages in this class.
    /// </summary>
    public class PdfOperate : IPdfOperate
    {

        /// <summary>
        /// 把word文件生成为带目录的Pdf文档
        /// </summary>
        /// <param name="projectFileInfo">项目信息</param>
        /// <param name="wordTemplateConfigs">模板树信息</param>
        /// <param name="destFileName">目标文件名</param>
        /// <param name="isNeedCompress">是否需要压缩</param>
        /// <param name="isWritePageNumber">是否需要写入页码</param>
        /// <param name="isKeeyFieldColor">是否保留背景色和前景色</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateProjectToPdf(BidderFileInfo projectFileInfo,
            IList<WordTemplateConfigInfo> wordTemplateConfigs, string destFileName, bool isNeedCompress, bool isWritePageNumber, bool isKeeyFieldColor = false)
        {
            #region Init

            // A null or empty template tree returns at once. No file is created and destFileName
            // is left alone, and the caller gets no error either way.
            if (wordTemplateConfigs == null || wordTemplateConfigs.Count <= 0) { return; }

            // Intermediate files of the merge and contents stages go straight into BaseDir. The
            // per-document conversions in GetPdfFileFromWord use a separate PdfTemp folder beside
            // the project directory instead.
            var tempPdfDir = projectFileInfo.BaseDir;

            // Maps each DocumentUrl to the Idx values of the nodes that use it. Only the keys are
            // read below, so each distinct document is converted once however many nodes point at
            // it.
            var documentUrlList = new Dictionary<string, List<decimal>>();
            // Only visible root nodes seed the export. When there are none, the whole block below
            // is skipped and, as with an empty tree, no output file is written.
            var insertCatalogConfigInfos =
                wordTemplateConfigs.Where(t => t.ParentIdx == 0 && !t.IsHide).ToList();
            var insertCatalogTotalPages = 0;
            if (insertCatalogConfigInfos != null && insertCatalogConfigInfos.Count > 0)
            {
                // Bookmark name of the first root node flagged IsInsertCatalog, or null when none
                // is flagged. GetPdfFileFromWord looks for it, or for its AutoBookmarkSuffix form,
                // in each converted document to learn the Word page where the contents pages will
                // be inserted.
                var insertCatalogBookmarkName =
                    insertCatalogConfigInfos.Where(x => x.IsInsertCatalog == true).Select(x => x.BookMark).FirstOrDefault();
                // Fills documentUrlList from the root nodes. Children are looked up inside the
                // list that is passed in, so only nodes present in insertCatalogConfigInfos can
                // reach the dictionary from this call.
                GetExportDocument(insertCatalogConfigInfos, documentUrlList);

                #region 首先生成无目录的Pdf，然后在生成有目录的Pdf，最后再利用有目录的PDF生成有目录且编辑好的pdf（效率高一些）

                // One PdfFileInfo per converted document, in conversion order. CreateWordIndex
                // concatenates the files in exactly this order, so the order of documentUrlList
                // decides the page order of the final PDF.
                var pdfFileInfos = new List<PdfFileInfo>();
                // Set by GetPdfFileFromWord to the page of the catalogue bookmark in a document
                // that contains it; a later document that also contains it overwrites the value.
                // It is the page before which SetOutlines inserts the contents, and the page from
                // which AddWaterMarkToPdf looks for contents links.
                var pageNo = 0;
                // Receives 'Name_page' to Idx pairs from each conversion; the variable is
                // reassigned by every call through the out parameter of AddBookmarkToPdf.
                // SetOutlines uses it to match outline entries of the merged PDF with template
                // nodes.
                var allBookmarks = new Dictionary<string, string>();
                foreach (var documentUrlItem in documentUrlList)
                {
                    // Visible nodes of the project whose DocumentUrl is this document. They decide
                    // which bookmarks must exist in it and the order in which those bookmarks must
                    // appear.
                    var configList = projectFileInfo.WordTemplateConfigList
                        .Where(t => t.DocumentUrl == documentUrlItem.Key && !t.IsHide)
                        .ToList();

                    // Converts the Word document, or copies a PDF, into a bookmarked PDF in the
                    // PdfTemp folder and appends its PdfFileInfo. Configuration errors found
                    // during conversion surface here as exceptions and abort the whole export.
                    GetPdfFileFromWord(projectFileInfo, tempPdfDir, isNeedCompress, documentUrlItem.Key, configList,
                        ref pdfFileInfos, insertCatalogBookmarkName, ref pageNo, ref allBookmarks, isKeeyFieldColor);
                }

                //生成目录
                var indexPdfFileName = tempPdfDir + @"\" + Guid.NewGuid() + ".pdf"; //目录文档
                // Merges every converted PDF, with attachment files spliced in, into
                // indexPdfFileName. It returns the flat (title, page) bookmark list, the merged
                // page numbers that must not get a watermark, and insertCatalogConfigNo, the
                // merged page where footer numbering starts (-1 when no start bookmark was found).
                // pageNo is filled from the contents node's bookmark when it is still 0.
                CreateWordIndex(wordTemplateConfigs, pdfFileInfos, indexPdfFileName, out var bookmarks,
                    ref pageNo, out var notWatermarkPageNos, out var insertCatalogConfigNo);

                // Input of the stamping stage in both branches below. It is either the merged file
                // with contents inserted, or the merged file renamed.
                var indexPdfTmp = tempPdfDir + @"\" + Guid.NewGuid() + ".pdf"; //没有合并附件前的目录
                // With at most one bookmark no contents pages are rendered. The merged file then
                // goes to stamping unchanged.
                if (bookmarks.Count > 1)
                {
                    var indexPdfFileNameTmp = tempPdfDir + @"\" + Guid.NewGuid() + ".pdf"; //已经设置好了目录的文档
                    // First rendering, with offset 0, exists only to count how many pages the
                    // contents take. insertCatalogConfigNo is not changed by it, because
                    // AddPdfPageNumber moves that value only for a non-zero offset.
                    AddPdfPageNumber(wordTemplateConfigs, indexPdfFileNameTmp, bookmarks, isWritePageNumber, ref insertCatalogConfigNo, 0);

                    var indexPdfReader = new PdfReader(indexPdfFileNameTmp);
                    // Number of contents pages. Every page from the insertion point on moves down
                    // by this amount in the final file, and the contents links and footers are
                    // shifted by it later.
                    insertCatalogTotalPages = indexPdfReader.NumberOfPages;
                    indexPdfReader.Close();

                    // The measuring copy is discarded; only its page count is kept.
                    File.Delete(indexPdfFileNameTmp);

                    indexPdfFileNameTmp = tempPdfDir + @"\" + Guid.NewGuid() + ".pdf";
                    // Second rendering, with page numbers shifted by the contents' own length. It
                    // also moves insertCatalogConfigNo by that length when a bookmark sits on the
                    // start page: contents of 2 pages with numbering starting at merged page 5
                    // gives 7. The count from the first rendering is reused, so both renderings
                    // are expected to have the same length.
                    AddPdfPageNumber(wordTemplateConfigs, indexPdfFileNameTmp, bookmarks, isWritePageNumber, ref insertCatalogConfigNo, insertCatalogTotalPages);

                    //设置书签页码
                    SetOutlines(projectFileInfo.WordTemplateConfigList,
                        indexPdfFileName,
                        indexPdfFileNameTmp,
                        indexPdfTmp,
                        pageNo,
                        allBookmarks);
                }
                else //长文档中没有目录的情况，此情况下时没有插入目录的页面的
                {
                    // Without contents the merged file is only renamed, so indexPdfTmp is the
                    // single input for stamping in both branches.
                    File.Move(indexPdfFileName, indexPdfTmp);
                }


                #endregion


                #region 处理标书水印

                // Text watermark value handed to the stamping stage. It is empty here, so only an
                // image can mark the pages.
                var markText = string.Empty;
                System.Drawing.Image sImage = null;
                // Edition parsed from the IndustryEdition attribute of the project's XML
                // configuration.
                var industryEdition = EnumHelper.ParseEnum<IndustryEdition>(
                    XmlHelper.GetXmlAttributeValue(projectFileInfo.XElementConfig, "IndustryEdition"));
                // When IsZb is set on a Framework template of the matching edition or industry,
                // the fixed check image from PathHelper is used. Otherwise an image named by the
                // WaterMarkImageName attribute is loaded from BaseDir when that file exists. With
                // neither, sImage stays null and no page receives an image.
                if (projectFileInfo.IsZb && projectFileInfo.TemplateFileType == TemplateFileType.Framework &&
                    (industryEdition == IndustryEdition.PwbqSy || projectFileInfo.IndustryName == "石油"))
                {
                    sImage = Helper.BitmapImageToBitmap(
                        new BitmapImage(new Uri(PathHelper.WaterMarkZbCheckImageName, UriKind.RelativeOrAbsolute)));
                }
                else if (projectFileInfo.XElementConfig.Attribute(Constants.WaterMarkImageName) != null)
                {
                    var waterMarkImageName =
                        XmlHelper.GetXmlAttributeValue(projectFileInfo.XElementConfig,
                            Constants.WaterMarkImageName);
                    // BaseDir and the attribute value are joined directly, so BaseDir must end
                    // with a separator for the file check and the URI to name the same file.
                    if (!string.IsNullOrEmpty(waterMarkImageName) &&
                        File.Exists(projectFileInfo.BaseDir + waterMarkImageName))
                    {
                        // The project image goes through ImageToTransparent with factor 0.2 before
                        // stamping. The built-in check image is used without that step.
                        sImage = Helper.ImageToTransparent(
                            Helper.BitmapImageToBitmap(new BitmapImage(new Uri(
                                projectFileInfo.BaseDir + waterMarkImageName,
                                UriKind.Absolute))), 0.2f);
                    }
                }

                #endregion


                // Last stage: writes destFileName. A false result means stamping failed, so the
                // export stops and the input file is kept.
                if (!AddWaterMarkToPdf(projectFileInfo.WordTemplateConfigList, bookmarks, pageNo,
                    insertCatalogTotalPages, indexPdfTmp, destFileName,
                    insertCatalogConfigNo, markText, notWatermarkPageNos, sImage,
                    isWritePageNumber))
                {
                    // AddWaterMarkToPdf has already logged the stack trace of the failure. This
                    // message carries no detail, so the log is where the cause is found.
                    throw new Exception("添加页码页脚出错");
                }
                //删除目录文档
                if (File.Exists(indexPdfTmp))
                {
                    // Removes the last intermediate file of the merge stage once destFileName has
                    // been written.
                    File.Delete(indexPdfTmp);
                }
            }

            #endregion
        }



        /// <summary>
        /// 添加水印到pdf, 设置目录的跳转，设置页面水印, 设置页码
        /// </summary>
        /// <param name="configInfos"></param>
        /// <param name="bookmarks"></param>
        /// <param name="mainDocTotalPages">插入目录的页码位置</param>
        /// <param name="insertCatalogTotalPages">目录所占的页数</param>
        /// <param name="inputPdfFile"></param>
        /// <param name="outputPdfFile"></param>
        /// <param name="insertCatalogPageNo">开始计算页码的页</param>
        /// <param name="mark"></param>
        /// <param name="notWatermarkPageNos">不需要添加水印的页</param>
        /// <param name="bmp"></param>
        /// <param name="isWritePageNumber"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AddWaterMarkToPdf(IList<WordTemplateConfigInfo> configInfos,
            List<KeyValuePair<string, string>> bookmarks, int mainDocTotalPages, int insertCatalogTotalPages,
            string inputPdfFile, string outputPdfFile, int insertCatalogPageNo, string mark,
            List<int> notWatermarkPageNos, System.Drawing.Image bmp, bool isWritePageNumber)
        {
            // Rewrites inputPdfFile into outputPdfFile in a single pass over the pages. It
            // retargets the contents links to real pages, centres the image watermark and writes
            // the 'page x of y' footer. Any exception is logged and turned into false, and
            // GenerateProjectToPdf then throws.
            try
            {
                var pdfReader = new PdfReader(inputPdfFile);
                // The stamper writes to the new file stream, and pdfStamper.Close below finishes
                // and closes the output.
                var pdfStamper = new PdfStamper(pdfReader, new FileStream(outputPdfFile, FileMode.Create));
                PdfContentByte pdfPageContent = null;

                // simsunb.ttf from the Windows Fonts folder draws the page footer. If the file is
                // absent, CreateFont throws and the method returns false, so the font is a
                // precondition of every export.
                var msSunBaseFont = BaseFont.CreateFont(
                    $"{Environment.GetFolderPath(Environment.SpecialFolder.System)}\\Fonts\\simsunb.ttf", "Identity-H",
                    false);
                // An optional ChangeFont.ttf in the application folder is loaded embedded (third
                // argument true). It is used only for the text drawn on page 1 under the footer;
                // without it the system font is used for that too.
                var localFontDir = AppDomain.CurrentDomain.BaseDirectory + "ChangeFont.ttf";
                BaseFont sysBaseFont;
                if (File.Exists(localFontDir))
                {
                    sysBaseFont = BaseFont.CreateFont(localFontDir, "Identity-H", true);
                }
                else
                {
                    sysBaseFont = msSunBaseFont;
                }

                var footerText = ",";
                var isImageNotNull = bmp != null;
                Image img = null;
                // The bitmap is re-encoded as PNG so iText can read it, then scaled to 30% of its
                // size. The same Image object is repositioned and added once for each page that
                // takes a watermark.
                if (isImageNotNull)
                {
                    var pngStream = new MemoryStream();
                    bmp.Save(pngStream, ImageFormat.Png);
                    img = Image.GetInstance(pngStream.ToArray());
                    img.ScaleAbsolute(img.Width * 0.3f, img.Height * 0.3f);
                    img.GrayFill = 50;
                }

                // pageNo counts only the pages that get a footer, and totalCount is the number of
                // those pages.
                var pageNo = 1;
                var totalCount = pdfReader.NumberOfPages;
                // When numbering starts at insertCatalogPageNo, the pages before it are left out
                // of the total. Example: 40 pages with numbering starting at page 5 gives a total
                // of 36, and page 5 reads page 1 of 36. A start of -1 or 0 keeps the total at all
                // pages.
                if (insertCatalogPageNo > 0)
                {
                    totalCount = totalCount - insertCatalogPageNo + 1;
                }

                // Tracks the last page found to carry link annotations. It starts at
                // mainDocTotalPages, the page where the contents pages begin.
                var insertCatalogChapterStartPageNo = mainDocTotalPages;
                // PDF pages are numbered from 1, so the loop covers page 1 through NumberOfPages.
                for (var j = 1; j <= pdfReader.NumberOfPages; j++)
                {
                    //开始设置目录文档的跳转
                    if (j >= mainDocTotalPages && insertCatalogChapterStartPageNo - j < 2)
                    {
                        var annotation = pdfReader.GetPageN(j).Get(PdfName.Annots);
                        //找到插入目录所占的页数
                        if (annotation != null)
                        {
                            insertCatalogChapterStartPageNo = j;
                            // Annots may be stored as an indirect object, so it is resolved to the
                            // actual array before indexing.
                            var currentwataMarkArray = (PdfArray)PdfReader.GetPdfObject(annotation);
                            for (var k = 0; k < currentwataMarkArray.Size; k++)
                            {
                                if (bookmarks.Count > k)
                                {
                                    var bookmarkTitlePage = bookmarks[k];
                                    var dbConfigInfo =
                                        configInfos.FirstOrDefault(t =>
                                            t.Name == bookmarkTitlePage.Key && t.IsBuildBookMark == true);
                                    if (dbConfigInfo != null)
                                    {
                                        // Link target is the bookmark's merged page plus the
                                        // contents length, because bookmark pages were counted
                                        // before the contents were inserted. Example: a bookmark
                                        // on page 7 with 2 contents pages links to page 9.
                                        var pageNum = Helper.ToInt(bookmarkTitlePage.Value) + insertCatalogTotalPages;
                                        var obj = (PdfDictionary)PdfReader.GetPdfObjectRelease(currentwataMarkArray[k]);
                                        // Only Link annotations with a GoTo action that already
                                        // holds a destination are rewritten. Other annotations on
                                        // the page are left as they are.
                                        if (PdfName.Link.Equals(obj.Get(PdfName.Subtype)))
                                        {
                                            var action = obj.Get(PdfName.A) as PdfDictionary;
                                            if (action != null && PdfName.Goto.Equals(action.Get(PdfName.S)))
                                            {
                                                if (action.Get(PdfName.D) != null)
                                                {
                                                    // The named destination written by AddPdfPageNumber
                                                    // is replaced with an explicit one: a page object
                                                    // reference plus Fit, which shows the whole target
                                                    // page.
                                                    action.Remove(PdfName.D);
                                                    var destination = new PdfArray();
                                                    // A destination inside the same file must name the
                                                    // page object, not a page number, so the reference
                                                    // is fetched from the reader, whose page objects the
                                                    // stamper carries into the output.
                                                    var pageRef = pdfReader.GetPageOrigRef(pageNum);
                                                    destination.Add(pageRef);
                                                    destination.Add(PdfName.Fit);
                                                    action.Put(PdfName.D, destination);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Content layer drawn on top of each page's existing content, so the watermark
                    // and footer cover the page.
                    pdfPageContent = pdfStamper.GetOverContent(j);
                    if (pdfPageContent != null)
                    {
                        // Size with rotation, so centring and the footer position follow the page
                        // as it is displayed.
                        var pageRect = pdfReader.GetPageSizeWithRotation(j);

                        //设置页面图片水印
                        if (isImageNotNull)
                        {
                            // Pages listed in notWatermarkPageNos get no image. CreateWordIndex
                            // fills that list with attachment pages of documents flagged
                            // IsAttachmentFileNotAddWatermark.
                            if (!notWatermarkPageNos.Contains(j))
                            {
                                // The offsets use the same 0.3 factor as the scaling above, so the
                                // image is centred on the page.
                                img.SetAbsolutePosition(
                                    pageRect.Width / 2f - img.Width * 0.3f / 2f,
                                    pageRect.Height / 2f - img.Height * 0.3f / 2f);
                                pdfPageContent.AddImage(img);
                                if (!isWritePageNumber || j < insertCatalogPageNo)
                                {
                                    pdfPageContent.SaveState();
                                    pdfPageContent.ClosePath();
                                }
                            }
                        }

                        //设置页面下方的页码
                        if (isWritePageNumber && j >= insertCatalogPageNo)
                        {
                            pdfPageContent.SaveState();
                            pdfPageContent.Fill();
                            pdfPageContent.SetColorFill(BaseColor.Black);

                            // pageNo advances only here, so pages before the start never consume a
                            // number.
                            var pageText = $"第{pageNo++}页 共{totalCount}页";
                            pdfPageContent.BeginText();
                            if (j == 1)
                            {
                                pdfPageContent.SetFontAndSize(sysBaseFont, 11);
                                // Text starts 35 points left of the page centre and 15 points
                                // above the bottom edge.
                                pdfPageContent.SetTextMatrix(pageRect.Width / 2 - 35, 15);
                                pdfPageContent.ShowText(footerText);
                            }

                            // The footer itself always uses the system font, drawn at the same
                            // position as the page-1 text.
                            pdfPageContent.SetFontAndSize(msSunBaseFont, 11);
                            pdfPageContent.SetTextMatrix(pageRect.Width / 2 - 35, 15);
                            pdfPageContent.ShowText(pageText);
                            pdfPageContent.EndText();
                            pdfPageContent.Stroke();
                            pdfPageContent.RestoreState();
                            pdfPageContent.ClosePath();
                        }
                    }
                }

                // Closing the stamper writes outputPdfFile. The reader is closed after it because
                // the stamper still reads from it while writing.
                pdfStamper.Close();
                pdfReader.Close();

                //pdf处理完成
                return true;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                LogHelper.WriteLog("添加页码页脚出错：" + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// 目录文档配置信息（此处主要是可作为目录文档使用的数据）
        /// </summary>
        /// <param name="configList"></param>
        /// <param name="documentUrlList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetExportDocument(IList<WordTemplateConfigInfo> configList,
            Dictionary<string, List<decimal>> documentUrlList)
        {
            // Depth-first walk that records each exported node's Idx under its DocumentUrl. A key
            // is added the first time its document is seen, and values list nodes in walk order. A
            // null or empty list adds nothing.
            if (configList != null && configList.Count > 0)
            {
                foreach (var configItem in configList)
                {
                    //只有需要导出的文件才导出
                    if (!configItem.IsWordCanEdit)
                    {
                        if (configItem.IsCanImport == true && configItem.IsImported != true)
                        {
                            continue;
                        }
                    }

                    // Several nodes may share one document: the first creates the entry and later
                    // ones append their Idx to it.
                    if (!documentUrlList.ContainsKey(configItem.DocumentUrl))
                    {
                        documentUrlList.Add(configItem.DocumentUrl, new List<decimal>() { configItem.Idx });
                    }
                    else
                    {
                        documentUrlList[configItem.DocumentUrl].Add(configItem.Idx);
                    }

                    //存放需要导出的所有文档URL地址
                    var exportConfigList = configList.Where(t =>
                        configItem.Idx != 0 && t.ParentIdx == configItem.Idx &&
                        (!t.IsHide || t.IsMustBuildBookMark)).ToList();

                    GetExportDocument(exportConfigList, documentUrlList);
                }
            }
        }

        /// <summary>
        /// 普通Word文件转换成PDF文档
        /// 1. 加载word文档，处理文档中的字段和复选框
        /// 2. 把附件域对应的word和pdf文件转换为pdf附件
        /// 3. 把文档保存为pdf，并根据模板节点生成书签
        /// </summary>
        /// <param name="prjFileInfo">项目文件</param>
        /// <param name="baseDir">工程目录</param>
        /// <param name="isNeedCompress">是否需要压缩</param>
        /// <param name="documentURL">要转换的word文档的路径</param>
        /// <param name="needBuildBookmarkWordConfigs">模板树节点配置</param>
        /// <param name="pdfFileInfoList">转换的Pdf文档的信息</param>
        /// <param name="insertCatalogBookmarkName">插入目录的书签名称</param>
        /// <param name="pageNo">插入目录的书签所在的页码</param>
        /// <param name="bookmarkPageDict">书签的标题和页码与节点序号的对应集合</param>
        /// <param name="isKeeyFieldColor">true 保留字体颜色 false 不保留</param>
        /// <param name="deleteBookMarks">需要删除的书签</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetPdfFileFromWord(BidderFileInfo prjFileInfo, string baseDir,
            bool isNeedCompress, string documentURL,
            IList<WordTemplateConfigInfo> needBuildBookmarkWordConfigs, ref List<PdfFileInfo> pdfFileInfoList,
            string insertCatalogBookmarkName, ref int pageNo, ref Dictionary<string, string> bookmarkPageDict,
            bool isKeeyFieldColor, List<string> deleteBookMarks = null)
        {
            // Per-document scratch folder: the parent of BaseDir's directory plus PdfTemp.
            // Example: a BaseDir of C:\bids\p1\ gives C:\bids\PdfTemp\.
            var tempPdfDir = Directory.GetParent(Path.GetDirectoryName(prjFileInfo.BaseDir))?.ToString() +
                             @"\PdfTemp\";
            if (!Directory.Exists(tempPdfDir))
            {
                Directory.CreateDirectory(tempPdfDir);
            }

            //word直接转换出来的Pdf文档路径
            var tempPdfName = tempPdfDir + @"\" + Guid.NewGuid() + ".pdf";
            //添加了书签后的Pdf文档路径
            var pdfFileName = tempPdfDir + @"\" + Guid.NewGuid() + ".pdf";
            // Collects what CreateWordIndex needs about this document: FileName is the bookmarked
            // PDF written by AddBookmarkToPdf, plus the attachment files and the empty-document
            // and no-watermark flags.
            var pdfFileInfo = new PdfFileInfo();
            pdfFileInfo.FileName = pdfFileName;
            // documentURL is relative to baseDir. The file is either a Word document handled by
            // the text control or a PDF that is copied.
            var fileName = baseDir + @"\" + documentURL;
            // Keys are 'Idx_Name_x_y' for bookmarks found in the text, or 'Idx_Name' plus
            // BookMarkMarkAttachmentStr for bookmarks on attachment pages. Values are page numbers
            // as strings. Later code splits the keys on '_' and reads field 0 as Idx and field 1
            // as Name.
            var pdfBookMarkList = new Dictionary<string, string>(); //此处只需要转换的word部分的书签,pdf的页码
            var allPdfBookMarkList = new Dictionary<string, string>(); //此处包含隐藏的书签和文档中存在的书签
            // One text control serves the whole conversion: the load, the DocumentLoaded edits and
            // the save task. It is disposed in the finally block.
            var textControl = new ServerTextControl();
            try
            {
                textControl.Create();
                // Filled by the DocumentLoaded handler and read again by the task. After saving it
                // is searched for the catalogue bookmark to find its page.
                var bookmarks = new List<DocumentTarget>(); //需要保证的word中的书签和需求中的书签要一致（1对1的关系）
                //记录下所有加了附件的节点的页码索引
                var attachmentFileBookmarks = new Dictionary<string, int>();
                // Attachment nodes of this document. The handler checks that each one has exactly
                // one attachment field.
                var isAttachmentChatper = prjFileInfo.WordTemplateConfigList.Where(x =>
                    x.IsAttachment == true && x.DocumentUrl == documentURL).ToList();
                // Created without starting. It is run with RunSynchronously at the end of the
                // DocumentLoaded handler, after every edit, so bookmark pages reflect the edited
                // text. An exception inside it is stored in the task and rethrown as an
                // AggregateException by task.Wait below.
                var task = new Task(() => //生成目录时需要设置书签信息，此处需要同步
                {
                    // Name for the Word-format copy that is written only when the direct PDF save
                    // fails.
                    var tempPdfName2 = FileHelper.ChangeFileName(tempPdfName,
                        Guid.NewGuid().ToString() + "_temp.pdf", true);

                    try
                    {
                        #region Save destFile as pdf

                        // With no nodes to place, no bookmark checks run and the document is saved
                        // as it is.
                        if (needBuildBookmarkWordConfigs != null && needBuildBookmarkWordConfigs.Count > 0)
                        {
                            // Read again after the handler's edits and deletions, so positions
                            // match the text that is saved.
                            bookmarks = textControl.DocumentTargets.OfType<DocumentTarget>().ToList();
                            // Root nodes of this document that build bookmarks. Each must be found
                            // either as a target in the text or among the attachment bookmarks;
                            // otherwise the export stops, except for the document-end node.
                            var item2 = needBuildBookmarkWordConfigs.Where(t =>
                                t.IsBuildBookMark == true &&
                                t.ParentIdx == 0).ToList();
                            if (item2 != null && item2.Count > 0)
                            {
                                foreach (var item in item2)
                                {
                                    // The exact target name is tried first, then the generated
                                    // variant ending in AutoBookmarkSuffix.
                                    var firstBookmark =
                                        bookmarks.FirstOrDefault(t =>
                                            t.TargetName == item.BookMark);
                                    if (firstBookmark == null) //自动生成的书签
                                    {
                                        firstBookmark = bookmarks.FirstOrDefault(t =>
                                            t.TargetName == item.BookMark +
                                            Constants.AutoBookmarkSuffix);
                                    }

                                    if (null != firstBookmark)
                                    {
                                        // Page holding the target. That page's bounds supply the
                                        // origin used to turn the target position into page
                                        // coordinates.
                                        var pageNO =
                                            textControl.GetPages().GetItem(firstBookmark.Start)
                                                .Number;
                                        var consultSection = textControl.GetPages()[pageNO].Bounds;
                                        if (item.Name != Constants.DocEndName) //文档末尾不需要加进去
                                        {
                                            // Coordinates in the key are in points: twips divided
                                            // by 20, with y measured from the page bottom as PDF
                                            // does. Example: page Y 0, height 16838, target X 1800
                                            // and Y 1440 give x 90 and y 769 (integer division).
                                            // The document-end node gets no entry, and a repeated
                                            // key makes Add throw.
                                            pdfBookMarkList.Add(
                                                item.Idx + "_" + item.Name +
                                                "_" +
                                                (firstBookmark.Bounds.X / 20) + "_" +
                                                ((consultSection.Height - firstBookmark.Bounds.Y + consultSection.Y) / 20),
                                                pageNO.ToString());
                                        }

                                        // A target found in the text needs no attachment lookup.
                                        continue;
                                    }

                                    //此处可能会带附件中存在的书签信息
                                    if (attachmentFileBookmarks.ContainsKey(item.BookMark)) //需要保证附件中存在对应类型的书签
                                    {
                                        pdfBookMarkList.Add(
                                            item.Idx + "_" + item.Name +
                                            Constants.BookMarkMarkAttachmentStr,
                                            attachmentFileBookmarks[item.BookMark].ToString());
                                    }
                                    else if (attachmentFileBookmarks.ContainsKey(item.BookMark +
                                                                                 Constants.AutoBookmarkSuffix))
                                    {
                                        pdfBookMarkList.Add(
                                            item.Idx + "_" + item.Name +
                                            Constants.BookMarkMarkAttachmentStr,
                                            attachmentFileBookmarks[item.BookMark + Constants.AutoBookmarkSuffix]
                                                .ToString());
                                    }
                                    else if (item.Name != Constants.DocEndName)
                                    {
                                        // The document-end node may be absent; any other root
                                        // bookmark found in neither place stops the export.
                                        throw new Exception("在主文档中和附件中都没有找到对应的书签, Name = " + item.Name +
                                                            ",配置问题请检查");
                                    }
                                }
                            }

                            // Child nodes come from the whole project list, not only from this
                            // document's nodes, and include hidden ones. Hidden children go only
                            // to allPdfBookMarkList, so their pages are known to later stages but
                            // they get no outline entry here.
                            var tempItem = prjFileInfo.WordTemplateConfigList.Where(t =>
                                t.IsBuildBookMark == true &&
                                t.ParentIdx != 0).ToList();
                            if (tempItem != null && tempItem.Count > 0)
                            {
                                foreach (var item in tempItem)
                                {
                                    var firstBookmark = bookmarks.FirstOrDefault(t =>
                                        t.TargetName == item.BookMark);
                                    if (null == firstBookmark)
                                    {
                                        firstBookmark =
                                            bookmarks.FirstOrDefault(t =>
                                                t.TargetName == item.BookMark +
                                                Constants.AutoBookmarkSuffix);
                                    }

                                    if (null != firstBookmark)
                                    {
                                        var txc = textControl.GetPages();
                                        var bookmarkPageNo = txc.GetItem(firstBookmark.Start).Number;
                                        // A page number beyond the page count is rejected before
                                        // the page collection is indexed with it.
                                        if (txc.Count < bookmarkPageNo)
                                        {
                                            throw new Exception("第" + bookmarkPageNo + "的页面数据不合法，请确保pdf中存在该书签对应的数据");
                                        }
                                        var consultSection = txc[bookmarkPageNo].Bounds;

                                        var key = item.Idx + "_" + item.Name +
                                                  "_" +
                                                  (firstBookmark.Bounds.X / 20) + "_" +
                                                  ((consultSection.Height - firstBookmark.Bounds.Y + consultSection.Y) / 20)
                                            ;
                                        var value = bookmarkPageNo.ToString();

                                        // Visible children get an outline entry. All children,
                                        // hidden or not, go into the full list used for page
                                        // matching.
                                        if (!item.IsHide)
                                        {
                                            pdfBookMarkList.Add(key, value);
                                        }

                                        allPdfBookMarkList.Add(key, value);

                                        continue;
                                    }

                                    //此处可能会带附件中存在的书签信息
                                    if (attachmentFileBookmarks.ContainsKey(item.BookMark)) //需要保证附件中存在对应类型的书签
                                    {
                                        if (!item.IsHide)
                                        {
                                            pdfBookMarkList.Add(
                                                item.Idx + "_" + item.Name + Constants
                                                    .BookMarkMarkAttachmentStr,
                                                attachmentFileBookmarks[item.BookMark].ToString());
                                        }

                                        allPdfBookMarkList.Add(
                                            item.Idx + "_" + item.Name + Constants
                                                .BookMarkMarkAttachmentStr,
                                            attachmentFileBookmarks[item.BookMark].ToString());
                                    }
                                    else if (attachmentFileBookmarks.ContainsKey(item.BookMark +
                                                                                 Constants.AutoBookmarkSuffix))
                                    {
                                        if (!item.IsHide)
                                        {
                                            pdfBookMarkList.Add(
                                                item.Idx + "_" + item.Name + Constants
                                                    .BookMarkMarkAttachmentStr,
                                                attachmentFileBookmarks[
                                                        item.BookMark + Constants.AutoBookmarkSuffix]
                                                    .ToString());
                                        }

                                        allPdfBookMarkList.Add(
                                            item.Idx + "_" + item.Name + Constants
                                                .BookMarkMarkAttachmentStr,
                                            attachmentFileBookmarks[item.BookMark + Constants.AutoBookmarkSuffix]
                                                .ToString());
                                    }
                                    else if (item.Name != Constants.DocEndName && !item.IsHide)
                                    {
                                        throw new Exception("在主文档中和附件中都没有找到对应的书签, Name = " + item.Name +
                                                            ",配置问题请检查");
                                    }
                                }
                            }
                        }

                        // Visible bookmark names sorted by page, with ties broken by node Idx.
                        // Both this list and the configured one read Name as the second '_' field,
                        // so a name containing '_' is compared only up to its first underscore.
                        var txtFileIndexPdfPos = pdfBookMarkList.OrderBy(x => Helper.ToInt(x.Value))
                            .ThenBy(x => needBuildBookmarkWordConfigs
                                .Where(y => y.Idx.ToString() == x.Key.Split('_')[0] && y.Name == x.Key.Split('_')[1])
                                .Select(y => y.Idx).FirstOrDefault())
                            .Select(x => x.Key.Split('_')[1])
                            .ToList(); //文档中书签按页码排好序后的节点名称
                        // Configured order: this document's bookmark-building nodes that appear in
                        // the list, in the order of needBuildBookmarkWordConfigs.
                        var indexPdfKeys = needBuildBookmarkWordConfigs.Where(x => x.IsBuildBookMark == true &&
                                                                                   pdfBookMarkList.Any(y => y.Key.Split('_')[1] == x.Name))
                            .Select(x => x.Name).ToList(); //配置中的节点名称

                        // The document must present its bookmarks in template order. Example:
                        // template A, B, C with A on page 2, C on page 3 and B on page 5 sorts to
                        // A, C, B; the error then names C, the first position that differs.
                        if (!txtFileIndexPdfPos.SequenceEqual(indexPdfKeys))
                        {
                            var temp = "";
                            // Only positions present in both lists are compared. When the lists
                            // differ only in length, no name is reported.
                            for (int i = 0; i < txtFileIndexPdfPos.Count; i++)
                            {
                                if (indexPdfKeys.Count > i)
                                {
                                    if (txtFileIndexPdfPos[i] != indexPdfKeys[i])
                                    {
                                        temp = txtFileIndexPdfPos[i];
                                        break;
                                    }
                                }
                            }

                            throw new Exception("需要生成的书签和实际的不一致,请检查" +
                                                (string.IsNullOrEmpty(temp) ? "" : "，已经定位到的错误书签位置是:" + temp + "。"));
                        }

                        Helper.ClearMomory(true);
                        using (var stream = new FileStream(tempPdfName, FileMode.Create))
                        {
                            // The direct PDF save caps images at 250 dpi and stores them with
                            // compression quality 95, embedding the image data.
                            var saveSettings = new SaveSettings();
                            saveSettings.ImageMaxResolution = 250;
                            saveSettings.ImageCompressionQuality = 95;
                            saveSettings.ImageSaveMode = ImageSaveMode.SaveAsData;
                            var flag = false;
                            try
                            {
                                textControl.Save(stream, StreamType.AdobePDF, saveSettings);
                            }
                            // 当文件过大时，不能直接保存为pdf格式
                            catch (Exception)
                            {
                                // The stream is closed before the fallback runs, so ExportPdf can
                                // write tempPdfName itself. The flag stops the stream from being
                                // closed a second time below.
                                stream.Close();
                                stream.Dispose();
                                flag = true;
                                // Fallback path: the document is saved in WordprocessingML format
                                // and converted by WordHelper.ExportPdf into the same target file.
                                textControl.Save(tempPdfName2, StreamType.WordprocessingML);
                                WordHelper.ExportPdf(tempPdfName2, tempPdfName);
                            }

                            if (!flag)
                            {
                                stream.Close();
                                stream.Dispose();
                            }

                            var tempPdfInfo = new FileInfo(tempPdfName);
                            // Output above 52428800 bytes (50 × 1024 × 1024) is compressed with a
                            // setting of 50. When isNeedCompress is set, it is compressed again
                            // with 10, so a large file can pass through both.
                            if (tempPdfInfo.Length > 52428800L)
                            {
                                PdfHelper.CompressPdf(tempPdfName, 50);
                            }
                        }

                        if (isNeedCompress)
                        {
                            PdfHelper.CompressPdf(tempPdfName, 10);
                        }

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Logged here and rethrown inside the task; task.Wait then surfaces it to
                        // the caller.
                        LogHelper.WriteLog("生成Pdf文档出错：" + ex + ex.StackTrace);
                        throw ex;
                    }
                });

                var isWordFile = false;
                // Only .doc and .docx files go through the text control. Any other file is copied
                // as it is, so it must already be a PDF, because AddBookmarkToPdf opens it with
                // PdfReader.
                if (FileHelper.CheckExtensionIsDocOrDocx(fileName))
                {
                    isWordFile = true;
                    // Runs once textControl.Load below has read the document. It cleans the
                    // document, rewrites fields, resizes images, records attachments and finally
                    // runs the save task. That order matters: the task reads the edited text and
                    // the attachment map built here.
                    textControl.DocumentLoaded += (sender, args) =>
                    {
                        #region Header and Footer

                        //删除页眉页脚
                        textControl.HeadersAndFooters.Remove(HeaderFooterType.All);

                        #endregion

                        #region deal with fields in word
                        //整体文本框
                        textControl.SelectAll();
                        // The whole text is selected so its background colour can be cleared in
                        // one step.
                        textControl.Selection.TextBackColor = Color.Transparent;
                        //删除跟踪项后，保存为pdf文档
                        for (int i = textControl.TrackedChanges.Count; i >= 1; i--)
                        {
                            textControl.TrackedChanges.Remove(textControl.TrackedChanges[i], true);
                        }

                        // Collapsing the selection keeps later steps from acting on the whole
                        // text.
                        textControl.Selection.Length = 0;

                        // Targets as loaded, before the names in deleteBookMarks are removed. The
                        // task replaces this list when it has nodes to place.
                        bookmarks.AddRange(textControl.DocumentTargets.OfType<DocumentTarget>().ToList());
                        // Each listed name removes the first target with that name. Names with no
                        // matching target are ignored.
                        if (deleteBookMarks != null)
                        {
                            foreach (var item in deleteBookMarks)
                            {
                                var firstBookmark = bookmarks.FirstOrDefault(t => t.TargetName == item);
                                if (null != firstBookmark)
                                {
                                    textControl.DocumentTargets.Remove(firstBookmark);
                                }
                            }
                        }

                        #region deal with check
                        // Every occurrence of WORD_CHECK is given WORD_CHECK_FONTNAME. Each search
                        // restarts one character after the previous hit, and Find returns -1 when
                        // none is left.
                        int index = textControl.Find(Constants.WORD_CHECK, 0, FindOptions.NoMessageBox);
                        while (index != -1)
                        {
                            int length = Constants.WORD_CHECK.Length;
                            textControl.Select(index, length);
                            if (textControl.Selection.FontName != Constants.WORD_CHECK_FONTNAME)
                            {
                                textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                            }

                            index = textControl.Find(Constants.WORD_CHECK, index + 1, FindOptions.NoMessageBox);
                        }

                        #endregion

                        #region deal with fields with nouse
                        // Fields with text and at least two parameters. Parameters[0] is the field
                        // type, and Parameters[1] is a code or, for attachment fields, the chapter
                        // bookmark. Attachment fields are also read at Parameters[2] below.
                        var fieldList = textControl.ApplicationFields.OfType<ApplicationField>().Where(x => x.Length > 0 && x.Parameters != null && x.Parameters.Length > 1).ToList();

                        // Every attachment node of this document needs an attachment field whose
                        // Parameters[1] equals its BookMark; otherwise the export stops and lists
                        // the node names.
                        var afterBuildNodes = isAttachmentChatper.Where(x => !fieldList.Any(y =>
                                y.Parameters[0] == Constants.AttachmentFileType && y.Parameters[1] == x.BookMark))
                            .ToList(); //附件中的章节

                        if (afterBuildNodes.Count() > 0)
                        {
                            throw new Exception("未找到：" + String.Join("，", afterBuildNodes.Select(x => x.Name).Distinct()) +
                                                " 指定的源附件文档域，请在指定文档中插入指定的章节后，重试。");
                        }

                        // The reverse check: an attachment field naming a bookmark that no
                        // attachment node of this document has stops the export, listing the
                        // fields' Parameters[2] values.
                        var errorTitles = fieldList.Where(x =>
                                x.Parameters[0] == Constants.AttachmentFileType &&
                                !isAttachmentChatper.Any(y => x.Parameters[1] == y.BookMark)).Select(x => x.Parameters[2])
                            .Distinct().ToList(); //当前文档中不存在的章节
                        if (errorTitles.Count() > 0)
                        {
                            throw new Exception("未找到：" + String.Join("，", errorTitles) + " 指定的章节，请插入指定的章节后，重试。");
                        }

                        #endregion

                        #region 查重
                        // Two or more attachment fields naming the same bookmark also stop the
                        // export. The error lists one Parameters[2] value per duplicated bookmark.
                        var dupGroups = fieldList.Where(x => x.Parameters[0] == Constants.AttachmentFileType)
                            .GroupBy(x => x.Parameters[1]);

                        var dupGroup = dupGroups.Where(x => x.Count() > 1).Select(x => x.FirstOrDefault()?.Parameters[2])
                            .ToList();

                        if (dupGroup.Count > 0)
                        {
                            throw new Exception("未找到：" + String.Join("，", dupGroup) + " 有多个附件域，请删除多余后，重试。");
                        }

                        // Non-attachment fields are rewritten in place from project values.
                        // Attachment fields are handled after image resizing.
                        foreach (var item in fieldList)
                        {
                            //附件域在后面处理
                            if (item.Parameters[0] == Constants.AttachmentFileType)
                            {
                                continue;
                            }
                            // A field whose code yields no source code is left untouched.
                            string quickPartCode = FormatHelper.GetSourceFieldCode(item.Parameters[1]);
                            if (string.IsNullOrEmpty(quickPartCode))
                            {
                                continue;
                            }

                            // Fields whose code carries the TenderSourceWordModule or
                            // TenderSourceVersion marker are removed outright.
                            if (quickPartCode.Contains(Constants.TenderSourceWordModule) ||
                                quickPartCode.Contains(Constants.TenderSourceVersion))
                            {
                                //文档在此版号被软件生成过,需要清除这些无用代码
                                textControl.ApplicationFields.Remove(item);
                                continue;
                            }


                            // The first project entry with the same WordFieldName decides the
                            // field's fate: removal, display of its value, or blanking.
                            var projectNodeInfo = prjFileInfo.ProjectInfoList
                                .FirstOrDefault(t => t.WordFieldName == quickPartCode);
                            if (null != projectNodeInfo)
                            {
                                // Deleted fields and 'main' fields are removed. If their page then
                                // holds only whitespace and the document has more than one page,
                                // the page content is cleared. The AttachmentMigrationParamName
                                // entry also marks this document's attachment pages as not
                                // watermarked.
                                if (projectNodeInfo.IsDeletedField || projectNodeInfo.Type == "main")
                                {
                                    if (projectNodeInfo.Name == Constants.AttachmentMigrationParamName)
                                    {
                                        pdfFileInfo.IsAttachmentFileNotAddWatermark = true;
                                    }

                                    textControl.InputPosition = new InputPosition(item.Start);
                                    var pageCollection = textControl.GetPages();
                                    // Page number of the field, read from the input position set
                                    // just above.
                                    var selectPageNo = textControl.InputPosition.Page;
                                    var source = pageCollection[selectPageNo];
                                    textControl.ApplicationFields.Remove(item);
                                    // Page starts are 1-based and selection starts 0-based, hence
                                    // the -1. The same offset is applied to field starts in the
                                    // SetSelection calls below.
                                    textControl.Select(source.Start - 1, source.Length);
                                    if (pageCollection.Count > 1 && string.IsNullOrWhiteSpace(textControl.Selection.Text))
                                    {
                                        WordOperate.RemoveSpecialObjectInSelection(textControl, false);
                                        textControl.Selection.Text = "";
                                    }
                                }
                                else if (!string.IsNullOrEmpty(projectNodeInfo.Value))
                                {

                                    // For a field whose value is set: a field whose whole text is
                                    // a single check glyph only gets the check font and neutral
                                    // styling, and keeps its text.
                                    if (!string.IsNullOrEmpty(projectNodeInfo.Value))
                                    {
                                        if (item.Text == Constants.WORD_UNCHECK || item.Text == Constants.WORD_CHECK)
                                        {
                                            WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                            textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                            textControl.Selection.TextBackColor = Color.Transparent;
                                            if (!isKeeyFieldColor)
                                            {
                                                textControl.Selection.ForeColor = Color.Black;
                                            }

                                            textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                            continue;
                                        }
                                    }

                                    // Only 'category' fields have their text replaced by the
                                    // value. Other types keep their text and are only restyled.
                                    if (projectNodeInfo.Type == "category")
                                    {
                                        if (projectNodeInfo.Value != item.Text)
                                        {
                                            item.Text = projectNodeInfo.Value;
                                        }
                                    }

                                    // Removes field highlighting. The text colour becomes black
                                    // unless isKeeyFieldColor is set.
                                    WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                    textControl.Selection.TextBackColor = Color.Transparent;
                                    if (!isKeeyFieldColor)
                                    {
                                        textControl.Selection.ForeColor = Color.Black;
                                    }

                                    // Text that mixes glyphs and plain text is rebuilt piece by
                                    // piece. The field is removed, plain runs are inserted in
                                    // WORD_UNCHECK_FONTNAME, and each glyph becomes its own locked
                                    // field in WORD_CHECK_FONTNAME. Example, writing C and U for
                                    // the two glyphs: 'aCbUc' becomes a, [C], b, [U], c.
                                    if (!string.IsNullOrEmpty(item.Text) &&
                                        (item.Text.Contains(Constants.WORD_CHECK) ||
                                         item.Text.Contains(Constants.WORD_UNCHECK)))
                                    {
                                        string temStr = item.Text.ToString();
                                        textControl.ApplicationFields.Remove(item);
                                        // The caret goes to the field's old start (0-based), where
                                        // the rebuilt text is inserted.
                                        WordOperate.SetInputPosition(textControl, item.Start - 1);
                                        // Outer split on the checked glyph. A checked field goes
                                        // between consecutive parts (m < count), never after the
                                        // last one.
                                        var str1 = temStr.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                        int m = 1;
                                        foreach (var s in str1)
                                        {
                                            // Inner split on the unchecked glyph, with an
                                            // unchecked field placed between pieces in the same
                                            // way.
                                            var str2 = s.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                            int g = 1;
                                            foreach (var ss in str2)
                                            {
                                                // Inserting text leaves the caret after it, so the
                                                // selection is moved back over the new piece to
                                                // style just that piece.
                                                textControl.Selection.Text = ss;
                                                textControl.Selection.Start = textControl.Selection.Start - ss.Length;
                                                textControl.Selection.Length = ss.Length;
                                                textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                                WordOperate.SetInputPosition(textControl,
                                                    textControl.Selection.Start + textControl.Selection.Length);
                                                if (g < str2.Length)
                                                {
                                                    // Each glyph is inserted as a non-editable
                                                    // application field whose parameters include a fresh
                                                    // GUID, so no two glyph fields share parameters.
                                                    ApplicationField pf2 = new ApplicationField(
                                                            ApplicationFieldFormat.FieldCodes, "",
                                                            Constants.WORD_UNCHECK,
                                                            new[]
                                                            {
                                                                Constants.SpecCharType, Guid.NewGuid().ToString(),
                                                                "Third, NO切换"
                                                            })
                                                        { Editable = false, DoubledInputPosition = true };
                                                    textControl.ApplicationFields.Add(pf2);
                                                    WordOperate.SetSelection(textControl, pf2.Start - 1, pf2.Length, false);
                                                    textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                    // After the glyph field the caret moves past it and
                                                    // the plain font is set again, so the next piece
                                                    // does not take on the check font.
                                                    WordOperate.SetInputPosition(textControl,
                                                        textControl.Selection.Start + textControl.Selection.Length);
                                                    textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                    textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                                }

                                                g++;
                                            }

                                            if (m < str1.Length)
                                            {
                                                ApplicationField pf1 = new ApplicationField(
                                                        ApplicationFieldFormat.FieldCodes, "", Constants.WORD_CHECK,
                                                        new[]
                                                        {
                                                            Constants.SpecCharType, Guid.NewGuid().ToString(),
                                                            "Third, NO切换"
                                                        })
                                                    { Editable = false, DoubledInputPosition = true };
                                                textControl.ApplicationFields.Add(pf1);
                                                WordOperate.SetSelection(textControl, pf1.Start - 1, pf1.Length, false);
                                                textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                WordOperate.SetInputPosition(textControl,
                                                    textControl.Selection.Start + textControl.Selection.Length);
                                                textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                            }

                                            m++;
                                        }
                                    }
                                }
                                else if (projectNodeInfo.IsDeletedWithEmpty)
                                {
                                    textControl.ApplicationFields.Remove(item);
                                }
                                else
                                {
                                    // For an empty value otherwise: text containing glyphs is
                                    // rebuilt as above and kept.
                                    if (!string.IsNullOrEmpty(item.Text))
                                    {
                                        if (item.Text.Contains(Constants.WORD_UNCHECK) || item.Text.Contains(Constants.WORD_CHECK))
                                        {
                                            string temStr = item.Text.ToString();
                                            WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                            textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                            textControl.Selection.TextBackColor = Color.Transparent;
                                            if (!isKeeyFieldColor)
                                            {
                                                textControl.Selection.ForeColor = Color.Black;
                                            }

                                            textControl.ApplicationFields.Remove(item);
                                            WordOperate.SetInputPosition(textControl, item.Start - 1);
                                            var str1 = temStr.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                            int m = 1;
                                            foreach (var s in str1)
                                            {
                                                var str2 = s.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                int g = 1;
                                                foreach (var ss in str2)
                                                {
                                                    textControl.Selection.Text = ss;
                                                    textControl.Selection.Start = textControl.Selection.Start - ss.Length;
                                                    textControl.Selection.Length = ss.Length;
                                                    textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                    textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                                    WordOperate.SetInputPosition(textControl,
                                                        textControl.Selection.Start + textControl.Selection.Length);
                                                    if (g < str2.Length)
                                                    {
                                                        ApplicationField pf2 = new ApplicationField(
                                                                ApplicationFieldFormat.FieldCodes, "",
                                                                Constants.WORD_UNCHECK,
                                                                new[]
                                                                {
                                                                    Constants.SpecCharType, Guid.NewGuid().ToString(),
                                                                    "Third, NO切换"
                                                                })
                                                            { Editable = false, DoubledInputPosition = true };
                                                        textControl.ApplicationFields.Add(pf2);
                                                        WordOperate.SetSelection(textControl, pf2.Start - 1, pf2.Length, false);
                                                        textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                        WordOperate.SetInputPosition(textControl,
                                                            textControl.Selection.Start + textControl.Selection.Length);
                                                        textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                        textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                                    }

                                                    g++;
                                                }

                                                if (m < str1.Length)
                                                {
                                                    ApplicationField pf1 = new ApplicationField(
                                                            ApplicationFieldFormat.FieldCodes, "", Constants.WORD_CHECK,
                                                            new[]
                                                            {
                                                                Constants.SpecCharType, Guid.NewGuid().ToString(),
                                                                "Third, NO切换"
                                                            })
                                                        { Editable = false, DoubledInputPosition = true };
                                                    textControl.ApplicationFields.Add(pf1);
                                                    WordOperate.SetSelection(textControl, pf1.Start - 1, pf1.Length, false);
                                                    textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                    WordOperate.SetInputPosition(textControl,
                                                        textControl.Selection.Start + textControl.Selection.Length);
                                                    textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                    textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                                }

                                                m++;
                                            }

                                            continue;
                                        }
                                    }

                                    // Non-empty text that does not start with TenderMarkBeign is
                                    // kept. A placeholder starting with that marker becomes a
                                    // single non-breaking space.
                                    if (!item.Text.StartsWith(Constants.TenderMarkBeign) && !string.IsNullOrEmpty(item.Text))
                                    {
                                        item.Text = item.Text;
                                    }
                                    else
                                    {
                                        item.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                    }

                                    WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                    //判断字段是否独占一行
                                    bool isColon = textControl.Lines.GetItem(item.Start).Text.Trim() == item.Text.Trim();
                                    if (BaseEnv.NoShowInPDFWithEmptyValueFields.Contains(quickPartCode) || isColon)
                                    {
                                        //添加下划线
                                        textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                    }

                                    textControl.Selection.TextBackColor = Color.Transparent;
                                    if (!isKeeyFieldColor)
                                    {
                                        textControl.Selection.ForeColor = Color.Black;
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(item.Text) &&
                                     item.Text.StartsWith(Constants.TenderMarkBeign) &&
                                     item.Text.EndsWith(Constants.TenderMarkEnd)) //源附件书签没有找到
                            {
                                item.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                textControl.Selection.TextBackColor = Color.Transparent;
                                if (!isKeeyFieldColor)
                                {
                                    textControl.Selection.ForeColor = Color.Black;
                                }
                            }
                            else
                            {
                                // Other fields with no project entry keep their text. Glyph text
                                // is restyled or rebuilt as above, and any other text only loses
                                // its highlighting.
                                if (!string.IsNullOrEmpty(item.Text))
                                {
                                    if (item.Text == Constants.WORD_UNCHECK || item.Text == Constants.WORD_CHECK)
                                    {
                                        WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                        textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                        textControl.Selection.TextBackColor = Color.Transparent;
                                        if (!isKeeyFieldColor)
                                        {
                                            textControl.Selection.ForeColor = Color.Black;
                                        }

                                        textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                        continue;
                                    }
                                }

                                if (!string.IsNullOrEmpty(item.Text))
                                {
                                    if (item.Text.Contains(Constants.WORD_UNCHECK) ||
                                        item.Text.Contains(Constants.WORD_CHECK))
                                    {
                                        string temStr = item.Text.ToString();
                                        WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                        textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                        textControl.Selection.TextBackColor = Color.Transparent;
                                        if (!isKeeyFieldColor)
                                        {
                                            textControl.Selection.ForeColor = Color.Black;
                                        }

                                        textControl.ApplicationFields.Remove(item);
                                        WordOperate.SetInputPosition(textControl, item.Start - 1);
                                        var str1 = temStr.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                        int m = 1;
                                        foreach (var s in str1)
                                        {
                                            var str2 = s.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                            int g = 1;
                                            foreach (var ss in str2)
                                            {
                                                textControl.Selection.Text = ss;
                                                textControl.Selection.Start = textControl.Selection.Start - ss.Length;
                                                textControl.Selection.Length = ss.Length;
                                                textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                                WordOperate.SetInputPosition(textControl,
                                                    textControl.Selection.Start + textControl.Selection.Length);
                                                if (g < str2.Length)
                                                {
                                                    ApplicationField pf2 = new ApplicationField(
                                                            ApplicationFieldFormat.FieldCodes, "",
                                                            Constants.WORD_UNCHECK,
                                                            new[]
                                                            {
                                                                Constants.SpecCharType, Guid.NewGuid().ToString(),
                                                                "Third, NO切换"
                                                            })
                                                        { Editable = false, DoubledInputPosition = true };
                                                    textControl.ApplicationFields.Add(pf2);
                                                    WordOperate.SetSelection(textControl, pf2.Start - 1, pf2.Length, false);
                                                    textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                    WordOperate.SetInputPosition(textControl,
                                                        textControl.Selection.Start + textControl.Selection.Length);
                                                    textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                    textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                                }

                                                g++;
                                            }

                                            if (m < str1.Length)
                                            {
                                                ApplicationField pf1 = new ApplicationField(
                                                        ApplicationFieldFormat.FieldCodes, "", Constants.WORD_CHECK,
                                                        new[]
                                                        {
                                                            Constants.SpecCharType, Guid.NewGuid().ToString(),
                                                            "Third, NO切换"
                                                        })
                                                    { Editable = false, DoubledInputPosition = true };
                                                textControl.ApplicationFields.Add(pf1);
                                                WordOperate.SetSelection(textControl, pf1.Start - 1, pf1.Length, false);
                                                textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                WordOperate.SetInputPosition(textControl,
                                                    textControl.Selection.Start + textControl.Selection.Length);
                                                textControl.Selection.FontName = Constants.WORD_UNCHECK_FONTNAME;
                                                textControl.Selection.Underline = FontUnderlineStyle.NoneMail;
                                            }

                                            m++;
                                        }

                                        continue;
                                    }
                                }


                                if (!string.IsNullOrEmpty(item.Text))
                                {
                                    WordOperate.SetSelection(textControl, item.Start - 1, item.Length, true);
                                    textControl.Selection.TextBackColor = Color.Transparent;
                                    if (!isKeeyFieldColor)
                                    {
                                        textControl.Selection.ForeColor = Color.Black;
                                    }
                                }
                            }
                        }
                        #endregion

                        #region image adjust  调整图片的大小
                        // Images wider than the text area of their page are shrunk in proportion.
                        // Scaling is only ever lowered here, never raised.
                        int imageWidth = 0, imageHeight = 0;
                        var pageBounds = textControl.GetPages().OfType<TXTextControl.Page>()
                            .Select(x => new { x.Start, x.TextBounds.Width }).ToList();
                        foreach (TXTextControl.Image item in textControl.Images)
                        {
                            // Every image is limited to 96 dpi when exported, whatever its size.
                            item.ExportMaxResolution = 96;
                            var imagePosition = item.TextPosition;
                            // The width comes from the first page whose start is at or after the
                            // image position. An image beyond the start of the last page finds no
                            // page and is not resized.
                            var findPage = pageBounds.FirstOrDefault(x => x.Start >= imagePosition);
                            if (null == findPage)
                            {
                                continue;
                            }

                            var size = item.Size;
                            //调整后图片的宽度
                            if (size.Width > findPage.Width)
                            {
                                // The target width is the text width minus 50, the height keeps
                                // the image's proportion, and the scaling is a percentage computed
                                // with integer maths. Example: text width 9000 and image
                                // 12000×6000 give width 8950, height 4475, and 74 for both
                                // scalings.
                                int resizeWidth = findPage.Width - 50;

                                size = item.Size;
                                var height = size.Height * resizeWidth;
                                size = item.Size;
                                var resizeHeight = height / size.Width;

                                var tempWidth = resizeWidth * 100;
                                size = item.Size;
                                imageWidth = tempWidth / size.Width;
                                if (imageWidth > 0 && item.HorizontalScaling > imageWidth)
                                    item.HorizontalScaling = imageWidth;

                                var tempHeight = resizeHeight * 100;
                                size = item.Size;
                                imageHeight = tempHeight / size.Height;
                                if (imageHeight > 0 && item.VerticalScaling > imageHeight)
                                    item.VerticalScaling = imageHeight;
                            }
                        }
                        #endregion

                        #region attachment file
                        // Each attachment field becomes a placeholder text, and its Word or PDF
                        // file is prepared as a temporary PDF. CreateWordIndex later replaces the
                        // page where the placeholder lands with the attachment's pages.
                        var attachmentChapterConfigInfos =
                            fieldList.Where(x => x.Parameters[0] == Constants.AttachmentFileType).ToList();
                        foreach (var item in attachmentChapterConfigInfos)
                        {
                            // Attachment path: BaseDir + chapter bookmark (Parameters[1]) + file
                            // name (Parameters[2]). BaseDir must end with a separator for this to
                            // name a file inside it.
                            var fullFilePath = prjFileInfo.BaseDir + item.Parameters[1] + @"\" + item.Parameters[2];

                            var start = item.Start - 1;
                            //获取当前第几页
                            textControl.InputPosition = new InputPosition(item.Start);
                            var pageCollection = textControl.GetPages();
                            var selectPageNo = textControl.InputPosition.Page;
                            var source = pageCollection[selectPageNo];

                            // Character range of the field's page, in 0-based positions. Bookmarks
                            // strictly inside this range count as being on the attachment's page.
                            var pageStart = source.Start - 1; //当前页首
                            var pageEnd = source.Start + source.Length - 2; //当前页尾

                            // Bookmark-building nodes on the attachment's page. Their text is
                            // replaced by the attachment, so their pages must come from the
                            // attachment PDF.
                            var bookmarkInDocument = bookmarks
                                .Where(x => needBuildBookmarkWordConfigs.Any(y => y.IsBuildBookMark == true &&
                                                                                  (y.BookMark == x.TargetName ||
                                                                                   y.BookMark + Constants.AutoBookmarkSuffix == x.TargetName)) &&
                                            x.Start > pageStart && x.Start < pageEnd)
                                .ToList(); //当前页中需要建立书签的章节
                            List<string> builtNodeName = new List<string>();
                            foreach (var bookmarkItem in bookmarkInDocument)
                            {
                                //保存到构造节点中，和目录文档中保持一致
                                var bookmarkName = Helper.TrimEnd(bookmarkItem.TargetName, Constants.AutoBookmarkSuffix);
                                // A bookmark already mapped by an earlier attachment keeps its
                                // first page and is not listed for this one.
                                if (attachmentFileBookmarks.ContainsKey(bookmarkName)) { continue; }
                                var tempNodeName = needBuildBookmarkWordConfigs.Where(x => x.BookMark == bookmarkName)
                                    .Select(x => x.Name).FirstOrDefault();
                                builtNodeName.Add(tempNodeName);//保存节点的名称
                                // selectPageNo - 1 becomes the page value of this node's entry in
                                // pdfBookMarkList. For an attachment on Word page 1 that value is
                                // 0, which AddBookmarkToPdf handles without a text search.
                                attachmentFileBookmarks.Add(bookmarkName,
                                      selectPageNo - 1); //标记附件文档对应的插入的第一页索引
                            }

                            //插入附件文件名
                            var tempContent = Constants.TenderMarkBeign + item.Parameters[1] + Constants.TenderMarkEnd;
                            // The placeholder text is what CreateWordIndex searches for in the
                            // generated PDF to find the page to replace. It is also stored below
                            // as FileName.
                            item.Text = tempContent;
                            textControl.InputPosition = new InputPosition(start);//定位当前待插入的要显示的文档光标的位置
                            // A document that is a single empty page is marked empty;
                            // CreateWordIndex reads the mark when splicing its attachments.
                            if (textControl.Pages == 1 && WordOperate.IsEmptyPage(textControl, 1))
                            {
                                //如果是空页需要做下标识，说明没有数据
                                pdfFileInfo.IsEmptyPdf = true;
                            }

                            var beforeChapterName = "";
                            // Nearest bookmarked node that starts before the attachment's page.
                            // Its name is stored as NodeParentPath.
                            var beforeChapter = bookmarks.Where(x => needBuildBookmarkWordConfigs.Any(y => y.IsBuildBookMark == true &&
                                                                                                          (y.BookMark == x.TargetName ||
                                                                                                           y.BookMark + Constants.AutoBookmarkSuffix == x.TargetName)) &&
                                                                     x.Start < pageStart)
                                .OrderByDescending(x => x.Start)
                                .FirstOrDefault();//定位最近一个章节的位置
                            if (null != beforeChapter)
                            {
                                beforeChapterName = needBuildBookmarkWordConfigs.Where(x => x.IsBuildBookMark == true &&
                                                                                            x.BookMark ==
                                                                                            beforeChapter.TargetName.Replace(
                                                                                                Constants.AutoBookmarkSuffix, ""))
                                    .Select(x => x.Name).FirstOrDefault();
                            }

                            //是word，转换为pdf文档
                            var tempFieldPdfName = "";
                            // Word attachments are converted to PDF and PDF attachments copied.
                            // Other file types add no attachment entry, so the placeholder page
                            // stays in the output.
                            if (FileHelper.IsWordFile(fullFilePath))
                            {
                                var tempGuidName = Guid.NewGuid();
                                tempFieldPdfName = tempGuidName.ToString() + ".pdf";
                                var tempFieldPdfFilePath = Path.Combine(tempPdfDir, tempFieldPdfName);
                                // The conversion reports failure by returning false, and the
                                // export stops naming the file.
                                if (!WordOperate.WordToPdf(fullFilePath, tempFieldPdfFilePath))
                                {
                                    throw new Exception("文件" + Path.GetFileName(fullFilePath) + "转化为Pdf出现错误");
                                }

                                if (isNeedCompress)
                                {
                                    PdfHelper.CompressPdf(tempFieldPdfFilePath, 50);
                                }

                                // Each bookmark on the attachment's page must appear as text in
                                // the attachment PDF, or the export stops. One entry is added per
                                // bookmark, all pointing at the same temporary file;
                                // CreateWordIndex imports each distinct file once.
                                if (builtNodeName.Count > 0) //插入节点，更改节点页码为附件文档中对应书签的页码信息
                                {
                                    var chapterName = isAttachmentChatper.Where(x => item.Parameters[1] == x.BookMark)
                                        .Select(x => x.Name)
                                        .FirstOrDefault();

                                    foreach (var nodeName in builtNodeName)
                                    {
                                        if (!PdfHelper.IsTextExist(tempFieldPdfFilePath, nodeName))
                                        {
                                            throw new Exception("插入的附件文档中并不存在需要定位的书签名称" + nodeName +
                                                                "，所属章节：" + chapterName + ",请检查或联系程序员分析");
                                        }

                                        pdfFileInfo.AttachmentFileList.Add(new AttachmentFileInfo()
                                        {
                                            BookmarkName = nodeName,
                                            FullFilePath = tempFieldPdfFilePath,
                                            NodeParentPath = beforeChapterName,
                                            Idx = selectPageNo.ToString(),//当前定位的页码
                                            FileName = tempContent //附件在文档中的占位文本，用于在pdf中查找插入位置
                                        });
                                    }
                                }
                                else
                                {
                                    // An attachment with no bookmark on its page still gets one
                                    // entry, with an empty BookmarkName, so its pages are spliced
                                    // in.
                                    pdfFileInfo.AttachmentFileList.Add(new AttachmentFileInfo()
                                    {
                                        BookmarkName = "",  //没有书签信息
                                        FullFilePath = tempFieldPdfFilePath,
                                        NodeParentPath = beforeChapterName,
                                        Idx = selectPageNo.ToString(),
                                        FileName = tempContent
                                    });
                                }
                            }
                            else if (FileHelper.IsPdfFile(fullFilePath))
                            {
                                var tempGuidName = Guid.NewGuid();
                                tempFieldPdfName = tempGuidName.ToString() + ".pdf";
                                var tempFieldPdfFilePath = Path.Combine(tempPdfDir, tempFieldPdfName);
                                File.Copy(fullFilePath, tempFieldPdfFilePath, true);
                                if (isNeedCompress)
                                {
                                    PdfHelper.CompressPdf(tempFieldPdfFilePath, 50);
                                }

                                if (builtNodeName.Count > 0)
                                {
                                    var chapterName = isAttachmentChatper.Where(x => item.Parameters[1] == x.BookMark)
                                        .Select(x => x.Name).FirstOrDefault();

                                    foreach (var nodeName in builtNodeName)
                                    {
                                        if (!PdfHelper.IsTextExist(tempFieldPdfFilePath, nodeName))
                                        {
                                            throw new Exception("插入的附件文档中并不存在需要定位的书签名称" + nodeName +
                                                                "，所属章节：" + chapterName + ",请检查或联系程序员分析");
                                        }

                                        pdfFileInfo.AttachmentFileList.Add(new AttachmentFileInfo()
                                        {
                                            BookmarkName = nodeName,
                                            FullFilePath = tempFieldPdfFilePath,
                                            NodeParentPath = beforeChapterName,
                                            Idx = selectPageNo.ToString(),
                                            FileName = tempContent
                                        });
                                    }
                                }
                                else
                                {
                                    pdfFileInfo.AttachmentFileList.Add(new AttachmentFileInfo()
                                    {
                                        BookmarkName = "",
                                        FullFilePath = tempFieldPdfFilePath,
                                        NodeParentPath = beforeChapterName,
                                        Idx = selectPageNo.ToString(),
                                        FileName = tempContent
                                    });
                                }
                            }
                        }
                        #endregion

                        // Runs the save task on this thread now that every edit is done.
                        // Exceptions it raises stay inside the task until Wait.
                        task.RunSynchronously();
                        #endregion
                    };
                    using (var stream = new FileStream(fileName, FileMode.Open))
                    {
                        // Loading raises DocumentLoaded, which performs all the edits and the save
                        // described above.
                        textControl.Load(stream, StreamType.MSWord);
                        stream.Close();
                    }
                }
                else
                {
                    // A non-Word input gets no bookmarks: the task never runs, so pdfBookMarkList
                    // stays empty.
                    File.Copy(fileName, tempPdfName, true);
                    if (isNeedCompress)
                    {
                        PdfHelper.CompressPdf(tempPdfName, 50);
                    }
                }

                if (isWordFile)
                {
                    // Waits for the task. If it faulted, Wait throws an AggregateException
                    // wrapping the error logged inside it.
                    task.Wait();
                }

                // Writes pdfFileName with one outline entry per visible bookmark. It also returns
                // 'Name_page' to Idx pairs for all bookmarks, hidden ones included, into
                // bookmarkPageDict, replacing the caller's dictionary.
                AddBookmarkToPdf(pdfBookMarkList, allPdfBookMarkList, tempPdfName, pdfFileName, out bookmarkPageDict);
                // Catalogue bookmark found by exact name, then by its AutoBookmarkSuffix form.
                var insertCatalogBookmark = bookmarks.FirstOrDefault(x => x.TargetName == insertCatalogBookmarkName);
                if (null == insertCatalogBookmark)
                {
                    insertCatalogBookmark = bookmarks.FirstOrDefault(x =>
                        x.TargetName == insertCatalogBookmarkName + Constants.AutoBookmarkSuffix);
                }

                // pageNo changes only when this document contains the catalogue bookmark;
                // otherwise the caller's value stays.
                if (null != insertCatalogBookmark)
                {
                    pageNo = textControl.GetPages().GetItem(insertCatalogBookmark.Start).Number;
                }

                // The raw converted PDF is no longer needed once the bookmarked copy exists.
                if (File.Exists(tempPdfName))
                {
                    File.Delete(tempPdfName);
                }

                pdfFileInfoList.Add(pdfFileInfo);
            }
            finally
            {
                textControl?.Dispose();
            }
        }

        /// <summary>
        /// 给word转换出来的pdf添加书签，并返回书签的标题和页码与节点序号的对应集合
        /// </summary>
        /// <param name="pdfBookMarkList">需要建立书签的节点</param>
        /// <param name="allPdfBookMarkList">所有的节点（包含隐藏的节点）</param>
        /// <param name="inputPdfFile"></param>
        /// <param name="outputPdfFile"></param>
        /// <param name="bookmarkPageDict">书签的标题和页码与节点序号的对应集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AddBookmarkToPdf(Dictionary<string, string> pdfBookMarkList,
            Dictionary<string, string> allPdfBookMarkList, string inputPdfFile, string outputPdfFile,
            out Dictionary<string, string> bookmarkPageDict)
        {
            // Copies inputPdfFile to outputPdfFile with a flat outline built from pdfBookMarkList,
            // and builds bookmarkPageDict for SetOutlines. Any failure, including a repeated
            // 'Name_page' key, is logged with its full text and rethrown with the page-overflow
            // message.
            try
            {
                var pdfReader = new PdfReader(inputPdfFile);
                PdfReader.AllowOpenWithFullPermissions = true;
                var pdfStamper = new PdfStamper(pdfReader, new FileStream(outputPdfFile, FileMode.Create));
                BaseFont.CreateFont($"{Environment.GetFolderPath(Environment.SpecialFolder.System)}\\Fonts\\simsunb.ttf",
                    "Identity-H", false);
                var outlines = new List<INullValueDictionary<string, object>>();
                bookmarkPageDict = new Dictionary<string, string>();
                // A bookmark page more than one past the last page stops the conversion. Example:
                // with 10 pages, a largest page of 12 is rejected and 11 passes.
                if (pdfBookMarkList.Count > 0)
                {
                    if (pdfReader.NumberOfPages < pdfBookMarkList.Values.Select(x => Helper.ToInt(x)).Max() - 1)
                    {
                        pdfStamper.Close();
                        pdfReader.Close();
                        throw new Exception("生成Pdf书签出错，书签的页码超出了文档的页数");
                    }
                }

                // Starting at 0 lets an attachment bookmark stored as page 0 (attachment on Word
                // page 1) still get an entry, though without a text search.
                for (var idx = 0; idx <= pdfReader.NumberOfPages; idx++)
                {
                    // Visible bookmarks of a page create outline entries. Hidden ones reach
                    // bookmarkPageDict only for pages with no visible bookmark, because the
                    // continue below skips the second check.
                    if (pdfBookMarkList.ContainsValue(idx.ToString()))
                    {
                        foreach (var item in pdfBookMarkList.Where(t => t.Value == idx.ToString()).ToList())
                        {
                            var bookmark = new NullValueDictionary<string, object>();
                            var keys = item.Key.Split('_');
                            bookmark.Add("Title", keys[1]);
                            decimal x = 0;
                            decimal y = 0;
                            var strategy = new LocationTextExtractionStrategyEx();
                            if (idx > 0)
                            {
                                // The target is the top-left corner of the first place the title
                                // text occurs on the page. When the title is not found, the entry
                                // points at 0, 0.
                                new PdfReaderContentParser(pdfReader).ProcessContent(idx, strategy);
                                strategy.SearchKeywords(keys[1]);
                                if (strategy.TextLocationInfo.Count > 0)
                                {
                                    var loc = strategy.TextLocationInfo[0].TopLeft.ToString().Split(',');
                                    x = Helper.ToDecimal(loc[0]);
                                    y = Helper.ToDecimal(loc[1]);
                                }
                            }

                            // iText outline format 'page XYZ left top zoom'. A zoom of 0 leaves
                            // the viewer's zoom unchanged.
                            bookmark.Add("Page", string.Format("{0} XYZ {1} {2} 0", idx.ToString(), x.ToString(), y.ToString()));
                            bookmark.Add("Action", "GoTo");
                            outlines.Add(bookmark);
                            // 'Name_page' to Idx. SetOutlines matches outline titles and pages
                            // against these keys.
                            bookmarkPageDict.Add(keys[1] + "_" + idx, keys[0]);
                        }

                        continue;
                    }

                    if (allPdfBookMarkList.ContainsValue(idx.ToString()))
                    {
                        foreach (var item in allPdfBookMarkList.Where(t => t.Value == idx.ToString()).ToList())
                        {
                            var keys = item.Key.Split('_');
                            bookmarkPageDict.Add(keys[1] + "_" + idx, keys[0]);
                        }
                    }
                }

                // The outlines replace any outline the converted file already had.
                pdfStamper.Outlines = outlines;
                pdfStamper.Close();
                pdfReader.Close();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("生成Pdf书签出错：" + ex + "，堆栈：" + ex.StackTrace);
                throw new Exception("生成Pdf书签出错，书签的页码超出了文档的页数");
            }
        }


        /// <summary>
        /// 合并生成的pdf文档和附件，并计算书签对应的页码
        /// </summary>
        /// <param name="wordTemplateConfigs"></param>
        /// <param name="pdfFileInfoList"></param>
        /// <param name="indexPdfFile"></param>
        /// <param name="bookmarks"></param>
        /// <param name="mainDocTotalPages">插入目录的页码位置</param>
        /// <param name="notWatermarkPageNos">不需要添加水印的页</param>
        /// <param name="insertCatalogConfigNo">开始计算页码的页</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateWordIndex(IList<WordTemplateConfigInfo> wordTemplateConfigs,
            List<PdfFileInfo> pdfFileInfoList, string indexPdfFile, out List<KeyValuePair<string, string>> bookmarks,
            ref int mainDocTotalPages, out List<int> notWatermarkPageNos, out int insertCatalogConfigNo)
        {
            // -1 means no numbering-start bookmark has been found yet. GetBookmark sets it from
            // the outlines.
            insertCatalogConfigNo = -1;
            // Node where page numbering starts: the IsPageNumberStart node, or the contents node
            // when there is none.
            var insertCatalogBookmarkName =
                wordTemplateConfigs.Where(x => x.IsPageNumberStart).Select(x => x.Name).FirstOrDefault();
            if (string.IsNullOrEmpty(insertCatalogBookmarkName))
            {
                insertCatalogBookmarkName =
                    wordTemplateConfigs.Where(x => x.IsInsertCatalog == true).Select(x => x.Name).FirstOrDefault();
            }

            PdfReader reader = null;
            var document = new Document();
            PdfImportedPage page = null;
            PdfCopy copy = null;
            var pageCount = 0;
            var totalPageCount = 0;
            var startTotalPageCount = 0;
            var outlines = new List<INullValueDictionary<string, object>>();
            notWatermarkPageNos = new List<int>();
            object obj;

            // Needs at least one PdfFileInfo, because the output document and PdfCopy are created
            // while reading the first file.
            for (var i = 0; i <= pdfFileInfoList.Count - 1; i++)
            {
                var tempAttachmentFileList = pdfFileInfoList[i].AttachmentFileList;
                // For a document with attachments, each attachment's Idx is replaced by the PDF
                // page where its placeholder text first occurs. When the text is not found, Idx
                // keeps the Word page set during conversion.
                if (tempAttachmentFileList.Count > 0) //添加对附件的处理
                {
                    //加载文档
                    using (var doc = new Aspose.Pdf.Document(pdfFileInfoList[i].FileName))
                    {
                        foreach (var good in tempAttachmentFileList)
                        {
                            //文本搜索
                            var absorber = new Aspose.Pdf.Text.TextFragmentAbsorber(good.FileName);
                            doc.Pages.Accept(absorber);
                            var textFragmentCollection = absorber.TextFragments;
                            if (textFragmentCollection.Count > 0)
                            {
                                // Aspose text fragment collections are 1-based, so [1] is the
                                // first match.
                                good.Idx = textFragmentCollection[1].Page.Number.ToString();
                            }
                        }
                    }
                }

                reader = new PdfReader(pdfFileInfoList[i].FileName);
                // Named destinations become explicit ones, so the copied pages keep working links.
                reader.ConsolidateNamedDestinations();
                pageCount = reader.NumberOfPages;
                // Outline entries of this file, shifted by the pages of the files before it so
                // they use merged numbering. GetBookmark returns null for a file without outlines,
                // and then nothing is added.
                var tempOutlines = SimpleBookmark.GetBookmark(reader);
                if (i == 0)
                {
                    // The page size of the first page of the first file sets the size of the
                    // output document.
                    document = new Document(reader.GetPageSizeWithRotation(1));
                    copy = new PdfCopy(document, new FileStream(indexPdfFile, FileMode.Create));
                    document.Open();
                    SimpleBookmark.ShiftPageNumbers(tempOutlines, startTotalPageCount, null);
                    startTotalPageCount += pageCount;
                    if (tempOutlines != null)
                    {
                        outlines.AddRange(tempOutlines);
                    }

                    totalPageCount = pageCount;
                }
                else
                {
                    SimpleBookmark.ShiftPageNumbers(tempOutlines, startTotalPageCount, null);
                    if (tempOutlines != null)
                    {
                        outlines.AddRange(tempOutlines);
                    }

                    startTotalPageCount += pageCount;
                    totalPageCount += pageCount;
                }


                //计算目录对应的页码需要加上之间所占用的页面长度
                var bookMarkListTemp = new Dictionary<string, int>();
                // Title to page over all outlines so far; for a repeated title the last entry
                // wins. It holds pages as they were before this file's attachments are spliced in.
                foreach (var item in outlines)
                {
                    var title = "";
                    if (item.TryGetValue("Title", out obj) && obj != null)
                    {
                        title = obj.ToString();
                    }

                    if (!string.IsNullOrEmpty(title))
                    {
                        item.TryGetValue("Page", out obj);
                        if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                        {
                            var foundPage = Helper.ToInt(obj.ToString().Split(' ')[0]);
                            Helper.AddOrUpdate(bookMarkListTemp, title, foundPage);
                        }
                    }
                }

                // Walks the file's pages. A page holding attachment placeholders is replaced by
                // the pages of each distinct attachment file tied to it, and every other page is
                // copied as it is.
                for (var j = 1; j <= pageCount; j++)
                {
                    var hasYPDF = false;
                    if (tempAttachmentFileList.Count > 0) //添加对附件的处理
                    {
                        var attachmentFileList = tempAttachmentFileList.Where(x => Helper.ToInt(x.Idx) == j).ToList();
                        if (attachmentFileList.Count > 0)
                        {
                            hasYPDF = true;
                        }

                        // Several entries can share one file, one per bookmark on its page, so
                        // entries are grouped by path and each file is imported once.
                        foreach (var att in attachmentFileList.GroupBy(x => x.FullFilePath).Select(x => x.First()))
                        {
                            if (!string.IsNullOrEmpty(att.FullFilePath))
                            {
                                var readerTemp = new PdfReader(att.FullFilePath);
                                readerTemp.ConsolidateNamedDestinations();
                                var pageCountTemp = readerTemp.NumberOfPages;
                                // Merged position before the attachment pages are added. Outline
                                // entries belonging to this attachment are pointed here.
                                var currentPage = copy.CurrentPageNumber;

                                for (var j1 = 1; j1 <= pageCountTemp; j1++)
                                {
                                    var importPageTemp = copy.GetImportedPage(readerTemp, j1);
                                    copy.AddPage(importPageTemp);
                                    // When the document asked for it, each imported attachment
                                    // page's number is recorded so AddWaterMarkToPdf stamps no
                                    // image on it.
                                    if (pdfFileInfoList[i].IsAttachmentFileNotAddWatermark) //判断附件中的文档是否需要添加水印
                                    {
                                        notWatermarkPageNos.Add(copy.CurrentPageNumber);
                                    }
                                }

                                readerTemp.Close();

                                #region 设置yPDF附件中插入的目录应该设置对应的页码
                                // Adjusts the outline entries affected by the splice. Entries
                                // belonging to this attachment move to its first page; entries
                                // further on move by the attachment length minus the page it
                                // replaces. Example: a 6-page attachment replacing page 4 moves a
                                // bookmark on page 9 to 14.
                                foreach (var item in outlines)
                                {
                                    item.TryGetValue("Title", out obj);
                                    var title = obj.ToString();
                                    item.TryGetValue("Page", out obj);
                                    if (!string.IsNullOrEmpty(obj.ToString()))
                                    {
                                        var pages = obj.ToString().Split(' ');
                                        var bookMarkPage = Helper.ToInt(pages[0]);
                                        var foundPage = 0;
                                        bookMarkListTemp.TryGetValue(title, out foundPage);
                                        if (foundPage >= j || attachmentFileList.Any(a => a.FullFilePath == att.FullFilePath && a.BookmarkName == title) &&
                                            Helper.ToInt(att.Idx) >= j)
                                        {
                                            if (attachmentFileList.Any(a => a.FullFilePath == att.FullFilePath && a.BookmarkName == title))
                                            {
                                                pages[0] = currentPage.ToString(); //yPDF 插入点的索引
                                            }
                                            else
                                            {
                                                if (!hasYPDF || foundPage > j)
                                                {
                                                    pages[0] = (bookMarkPage + pageCountTemp - 1)
                                                        .ToString(); //yPDF插入点的索引
                                                }
                                            }


                                            //找到坐标
                                            decimal x = 0;
                                            decimal y = 0;
                                            var dictPageNum = Helper.ToInt(pages[0]);
                                            // Coordinates are searched only when the page number
                                            // lies within the current file's reader; otherwise the
                                            // entry gets 0, 0.
                                            if (dictPageNum <= reader.NumberOfPages)
                                            {
                                                var strategy = new LocationTextExtractionStrategyEx();
                                                new PdfReaderContentParser(reader).ProcessContent(dictPageNum,
                                                    strategy);
                                                strategy.SearchKeywords(title); //需要确保在pdf中找到对应的标题
                                                if (strategy.TextLocationInfo.Count > 0)
                                                {
                                                    var loc = strategy.TextLocationInfo[0].TopLeft.ToString()
                                                        .Split(',');
                                                    x = Helper.ToDecimal(loc[0]);
                                                    y = Helper.ToDecimal(loc[1]);
                                                }
                                            }

                                            // Rewritten in the same 'page XYZ x y 0' format that
                                            // GetBookmark and SetOutlines parse.
                                            item["Page"] = pages[0] + " XYZ " + x + " " + y + " 0";
                                        }
                                    }
                                }

                                #endregion
                            }
                        }

                        if (pdfFileInfoList[i].IsEmptyPdf && attachmentFileList.Count > 0 &&
                            copy.IsPageEmpty())
                        {
                            continue;
                        }
                    }

                    // A page replaced by attachment pages is not copied itself.
                    if (!hasYPDF)
                    {
                        page = copy.GetImportedPage(reader, j);
                        copy.AddPage(page);
                    }
                }

                // The per-document PDF and its attachment copies are deleted once merged.
                reader.Close();
                if (File.Exists(pdfFileInfoList[i].FileName))
                {
                    File.Delete(pdfFileInfoList[i].FileName);
                }

                foreach (var att in pdfFileInfoList[i].AttachmentFileList)
                {
                    File.Delete(att.FullFilePath);
                }
            }

            // Outlines are set before the document is closed, because closing writes them.
            // GetBookmark reads the same list afterwards.
            copy.Outlines = outlines;
            GetBookmark(wordTemplateConfigs, outlines, out bookmarks, ref mainDocTotalPages, insertCatalogBookmarkName,
                ref insertCatalogConfigNo);
            document.Close();
        }



        /// <summary>
        /// 设置书签位置信息, 并通过List<KeyValuePair<string, string>>返回bookmarkInfos
        /// </summary>
        /// <param name="wordTemplateConfigs"></param>
        /// <param name="outlines"></param>
        /// <param name="bookmarkInfos"></param>
        /// <param name="mainDocTotalPages"></param>
        /// <param name="insertCatalogBookmarkName"></param>
        /// <param name="insertCatalogConfigNo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetBookmark(IList<WordTemplateConfigInfo> wordTemplateConfigs,
            IList<INullValueDictionary<string, object>> outlines, out List<KeyValuePair<string, string>> bookmarkInfos,
            ref int mainDocTotalPages, string insertCatalogBookmarkName, ref int insertCatalogConfigNo)
        {
            // Flattens the outlines into (title, page) pairs in outline order, and picks the page
            // where numbering starts. When an entry has no page, numberString keeps the previous
            // entry's page.
            bookmarkInfos = new List<KeyValuePair<string, string>>();
            var titleString = string.Empty;
            var numberString = string.Empty;
            foreach (var bookMark in outlines)
            {
                bookMark.TryGetValue("Title", out object obj);
                titleString = obj.ToString();
                bookMark.TryGetValue("Page", out obj);

                if (!string.IsNullOrEmpty(obj.ToString()))
                {
                    numberString = obj.ToString().Split(' ')[0];
                }

                bookmarkInfos.Add(new KeyValuePair<string, string>(titleString, numberString));

                // The first outline titled insertCatalogBookmarkName sets the start page. With no
                // name, the first outline sets it.
                if (insertCatalogConfigNo == -1)
                {
                    if (!string.IsNullOrEmpty(insertCatalogBookmarkName))
                    {
                        if (insertCatalogBookmarkName == titleString)
                        {
                            insertCatalogConfigNo = Helper.ToInt(numberString);
                        }
                    }
                    else
                    {
                        insertCatalogConfigNo = Helper.ToInt(numberString);
                    }
                }
            }


            //如果没有找到插入目录的页码索引，就使用插入目录节点对应的书签页码
            if (mainDocTotalPages == 0)
            {
                // When no converted document contained the contents bookmark, the contents node's
                // own outline page is used. A missing entry gives 0, because a default pair has a
                // null value that TryParse rejects.
                var insertCatalogConfigInfo =
                    wordTemplateConfigs.FirstOrDefault(t => t.IsInsertCatalog == true);
                if (insertCatalogConfigInfo != null)
                {
                    var bookmarkInfo =
                        bookmarkInfos.FirstOrDefault(t => t.Key == insertCatalogConfigInfo.Name);
                    if (!int.TryParse(bookmarkInfo.Value, out mainDocTotalPages))
                    {
                        mainDocTotalPages = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 生成目录文档，并写入各节点对应的页码
        /// </summary>
        /// <param name="configInfos">word模板树节点集合</param>
        /// <param name="indexPdfFile">目录文档存储位置</param>
        /// <param name="bookmarks">word模板树节点名称和对应的文档中的书签的索引</param>
        /// <param name="isWritePageNumber">是否需要写入页码</param>
        /// <param name="insertCatalogConfigNo">开始计算页码的页</param>
        /// <param name="mainDocTotalPages">目录的总页数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddPdfPageNumber(IList<WordTemplateConfigInfo> configInfos, string indexPdfFile,
            List<KeyValuePair<string, string>> bookmarks, bool isWritePageNumber, ref int insertCatalogConfigNo,
            int mainDocTotalPages = 0)
        {
            // Renders the contents as a new A4 PDF: a centred heading, then one line per
            // bookmark-building node, with a link, a dotted leader and a page number.
            // GenerateProjectToPdf calls it twice, first to measure the length and then with the
            // real offset.
            var bfChineseShangHai =
                BaseFont.CreateFont($"{Environment.GetFolderPath(Environment.SpecialFolder.System)}\\Fonts\\simsunb.ttf",
                    "Identity-H", false);

            var pdfPageSeting = PageSize.A4;
            // Margins in points: left 48, right 48, top 60, bottom 65.
            var doc = new Document(pdfPageSeting, 48f, 48f, 60f, 65f);
            PdfWriter.GetInstance(doc, new FileStream(indexPdfFile, FileMode.Create));
            doc.Open();
            doc.NewPage();

            var font = new Font(bfChineseShangHai, 15);
            var title = new Paragraph("目  录", font);
            title.Alignment = Element.ALIGN_CENTER;
            doc.Add(title);
            var first = false;
            foreach (var item in bookmarks)
            {
                var text = item.Key;
                var fontSize = 10f;
                // Bookmarks whose title matches no bookmark-building node produce no line. Child
                // nodes are prefixed with NoBigFont and set one point smaller.
                var firstLevelStruct =
                    configInfos.FirstOrDefault(t => t.Name == item.Key && t.IsBuildBookMark == true);
                if (firstLevelStruct != null)
                {
                    if (firstLevelStruct.ParentIdx != 0)
                    {
                        text = Constants.NoBigFont + text;
                        fontSize = 9;
                    }

                    // Style 1 is bold in iTextSharp's Font, with black text.
                    font = new Font(bfChineseShangHai, fontSize, 1, new BaseColor(0, 0, 0));
                    var bookSignText = new Paragraph();
                    bookSignText.Alignment = Element.ALIGN_CENTER;
                    var pdfChunk = new Chunk(text, font);
                    // The link jumps to a named destination equal to the title. SetOutlines
                    // creates these names, and AddWaterMarkToPdf later rewrites the links to
                    // direct page targets.
                    var action = PdfAction.GotoLocalPage(item.Key, true);
                    pdfChunk.SetAction(action);
                    bookSignText.Add(pdfChunk);
                    var chunk2 = new Chunk(new DottedLineSeparator());
                    bookSignText.Add(chunk2);

                    // On the first line whose page equals the start page, the start page is moved
                    // by the contents length, but only when mainDocTotalPages is not zero. The
                    // flag prevents a second move.
                    if (!first && mainDocTotalPages != 0 && insertCatalogConfigNo == Helper.ToInt(item.Value))
                    {
                        insertCatalogConfigNo = Helper.ToInt(item.Value) + mainDocTotalPages;
                        first = true;
                    }

                    var pageNum = "";
                    // Bookmark page in the numbering of the final file, with the contents pages
                    // counted.
                    var pageNo = Helper.ToInt(item.Value) + mainDocTotalPages;
                    // The start page shows 1. Pages after it are
                    // numbered from 2. Example: start 5, bookmark on 7 prints 3. Pages before the
                    // start print nothing.
                    if (pageNo == insertCatalogConfigNo)
                    {
                        pageNum = "1";
                    }
                    else if (pageNo > insertCatalogConfigNo)
                    {
                        //只有目录标签中的页码数大于节点的页码时，页码才会增加
                        pageNum = (pageNo - insertCatalogConfigNo + 1).ToString();
                    }

                    // With isWritePageNumber off, the line gets no number.
                    var cktext = new Chunk(isWritePageNumber ? pageNum : "", font);
                    bookSignText.Add(cktext);
                    doc.Add(bookSignText);
                }
            }

            doc.Close();
        }

        /// <summary>
        /// 在文档中插入目录文档，并生成PDF书签和跳转地址
        /// </summary>
        /// <param name="wordTemplateConfigInfos"></param>
        /// <param name="inputPdfFile">主文档</param>
        /// <param name="addBookmarkPdfFile">目录文档</param>
        /// <param name="outputPdfFile"></param>
        /// <param name="pageNo">插入目录的页码位置</param>
        /// <param name="bookmarkPageDict"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetOutlines(IList<WordTemplateConfigInfo> wordTemplateConfigInfos,
            string inputPdfFile, string addBookmarkPdfFile, string outputPdfFile, int pageNo,
            Dictionary<string, string> bookmarkPageDict)
        {
            // Builds the final file from the merged PDF (inputPdfFile) and the contents PDF
            // (addBookmarkPdfFile). The contents pages go before page pageNo, named destinations
            // are added per title, and the outline tree is rebuilt from the template tree.
            int insertCatalogTotalPages = 0;

            PdfReader insertCatalogPdfReader = null;
            PdfReader copyPdfReader = null;
            Document document = new Document();
            PdfCopy copy = null;
            int totalPageCount = 0;
            List<INullValueDictionary<string, object>> outlines = new List<INullValueDictionary<string, object>>();

            insertCatalogPdfReader = new PdfReader(inputPdfFile);
            // Named destinations in both inputs are made explicit so the copied pages keep working
            // links.
            insertCatalogPdfReader.ConsolidateNamedDestinations();
            insertCatalogPdfReader.MakeRemoteNamedDestinationsLocal();

            insertCatalogTotalPages = insertCatalogPdfReader.NumberOfPages;

            copyPdfReader = new PdfReader(addBookmarkPdfFile);
            copyPdfReader.ConsolidateNamedDestinations();
            copyPdfReader.MakeRemoteNamedDestinationsLocal();

            var newTotalPages = copyPdfReader.NumberOfPages;

            document = new Document(insertCatalogPdfReader.GetPageSizeWithRotation(1));
            copy = new PdfCopy(document, new FileStream(outputPdfFile, FileMode.Create));
            outlines = new List<INullValueDictionary<string, object>>();

            // Outline entries of the merged file. They are changed in place below (shifted pages,
            // added Kids) and become the final outline.
            var insertCatalogBookmarks = SimpleBookmark.GetBookmark(insertCatalogPdfReader);
            var tempOutlines = new List<INullValueDictionary<string, object>>();
            document.Open();
            SimpleBookmark.ShiftPageNumbers(insertCatalogBookmarks, totalPageCount, null);

            var replaceBookMarkDict = new Dictionary<string, INullValueDictionary<string, object>>();
            PdfImportedPage importedPage = null;

            // With pageNo 0 or beyond the last page, the contents pages are never inserted.
            for (var j = 1; j <= insertCatalogTotalPages; j++)
            {
                if (pageNo != 0 && j == pageNo)
                {
                    //在插入目录的页码位置插入目录文档
                    for (var t = 1; t <= newTotalPages; t++)
                    {
                        importedPage = copy.GetImportedPage(copyPdfReader, t);
                        copy.AddPage(importedPage);
                    }
                }

                importedPage = copy.GetImportedPage(insertCatalogPdfReader, j);
                copy.AddPage(importedPage);
            }

            if (insertCatalogBookmarks != null)
            {
                var addKeys = new List<string>();
                // Matches each outline entry to a template node Idx, first by the exact
                // 'Title_page' key from bookmarkPageDict, then by keys starting with the title.
                // Among several, the first unused key whose page is not below the entry's page is
                // taken, falling back to the first key for the lookup.
                foreach (var bookMark in insertCatalogBookmarks)
                {
                    if (bookMark.TryGetValue("Title", out var obj))
                    {
                        var bookmarkTitle = obj.ToString();
                        if (bookMark.TryGetValue("Page", out obj))
                        {
                            var pages = obj.ToString().Split(' ');
                            var bookmarkPage = pages[0];
                            if (bookmarkPageDict.ContainsKey(bookmarkTitle + "_" + bookmarkPage))
                            {
                                addKeys.Add(bookmarkTitle + "_" + bookmarkPage);
                                replaceBookMarkDict.Add(bookmarkPageDict[bookmarkTitle + "_" + bookmarkPage], bookMark);
                            }
                            else
                            {
                                var keys = bookmarkPageDict.Keys.Where(x => x.StartsWith(bookmarkTitle)).ToList();
                                if (keys.Count == 1)
                                {
                                    addKeys.Add(keys[0]);
                                    replaceBookMarkDict.Add(bookmarkPageDict[keys[0]], bookMark);
                                }
                                else if(keys.Count >1)
                                {
                                    var firstKey = keys.FirstOrDefault(x => !addKeys.Contains(x) && !(Helper.ToInt(x.Split('_').LastOrDefault()) < Helper.ToInt(bookmarkPage)));
                                    addKeys.Add(firstKey);
                                    replaceBookMarkDict.Add(bookmarkPageDict[firstKey ?? keys[0]], bookMark);
                                }
                            }
                        }
                    }
                }

                var tenderTemplateConfigInfos = wordTemplateConfigInfos.Where(t => t.IsBuildBookMark == true)
                    .ToList();
                var title = string.Empty;

                #region 设置命名目标

                // Entries at or after the insertion page move by the contents length, and each
                // title then becomes a named destination on its page; these are the targets of the
                // contents links. Example: with 2 contents pages inserted at page 3, a bookmark on
                // page 3 moves to 5 and one on page 2 stays.
                foreach (var bookMark in insertCatalogBookmarks)
                {
                    outlines = new List<INullValueDictionary<string, object>>();

                    bookMark.TryGetValue("Title", out var obj);
                    title = obj.ToString();
                    bookMark.TryGetValue("Page", out obj);

                    if (obj != null)
                    {
                        var bookmarkPage = int.Parse(obj.ToString().Split(' ')[0]);
                        if (bookmarkPage >= pageNo)
                        {
                            SimpleBookmark.ShiftPageNumbers(
                                new List<INullValueDictionary<string, object>>() { bookMark },
                                newTotalPages, null);
                        }

                        if (tenderTemplateConfigInfos != null && tenderTemplateConfigInfos.Count > 0)
                        {
                            bookMark.TryGetValue("Page", out obj);
                            // The page is read again because ShiftPageNumbers has just rewritten
                            // the entry.
                            bookmarkPage = int.Parse(obj.ToString().Split(' ')[0]);
                            PdfDestination dest = new PdfDestination(PdfDestination.XYZ);
                            PdfIndirectReference pageRef = copy.GetPageReference(bookmarkPage);
                            dest.AddPage(pageRef);
                            copy.AddNamedDestination(title, bookmarkPage, dest);
                        }
                    }
                }

                #endregion


                foreach (var bookMark in insertCatalogBookmarks)
                {
                    outlines = new List<INullValueDictionary<string, object>>();

                    bookMark.TryGetValue("Title", out var obj);
                    title = obj.ToString();
                    bookMark.TryGetValue("Page", out obj);

                    if (obj != null)
                    {
                        // With matched entries, only root-node entries are added at the top level,
                        // each with a subtree built from the template through SetKidBookmark.
                        // Other entries appear only where SetKidBookmark places them.
                        if (replaceBookMarkDict.Count > 0)
                        {
                            var template = tenderTemplateConfigInfos
                                .FirstOrDefault(t => t.Name == title && t.ParentIdx == 0);
                            if (null != template)
                            {
                                SetKidBookmark(insertCatalogPdfReader, pageNo, newTotalPages, bookMark,
                                    wordTemplateConfigInfos, template.Idx.ToString(), replaceBookMarkDict, bookmarkPageDict);
                                tempOutlines.Add(bookMark);
                            }
                        }
                        else
                        {
                            // Without matches, the flat outline is nested by template parent: root
                            // entries at the top level, and children attached to a parent found at
                            // the top level or one level down.
                            var template = tenderTemplateConfigInfos
                                .FirstOrDefault(t => t.Name == title && t.ParentIdx == 0);

                            if (null != template)
                            {
                                tempOutlines.Add(bookMark);
                            }

                            var templateFirst = tenderTemplateConfigInfos
                                .FirstOrDefault(t => t.Name == title && t.ParentIdx != 0);
                            if (null != templateFirst)
                            {
                                var parentTemplateConfigInfo = tenderTemplateConfigInfos.FirstOrDefault(t =>
                                    t.Idx == templateFirst.ParentIdx);
                                if (null != parentTemplateConfigInfo)
                                {
                                    // The parent is found by any dictionary value equal to its
                                    // name. When it is not at the top level, the last matching kid
                                    // one level down is used.
                                    var parentBookMark = tempOutlines.FirstOrDefault(t =>
                                        t.Values.Contains(parentTemplateConfigInfo.Name));
                                    if (null == parentBookMark)
                                    {
                                        foreach (var m in tempOutlines)
                                        {
                                            if (m.ContainsKey("Kids"))
                                            {
                                                foreach (var kid in (List<INullValueDictionary<string, object>>)m["Kids"])
                                                {
                                                    if (kid.Values.Contains(parentTemplateConfigInfo.Name))
                                                    {
                                                        parentBookMark = kid;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (null != parentBookMark)
                                    {
                                        if (parentBookMark.ContainsKey("Kids"))
                                        {
                                            var parentBookList =
                                                (List<INullValueDictionary<string, object>>)parentBookMark["Kids"];
                                            parentBookList.Add(bookMark);
                                            parentBookMark["Kids"] = parentBookList;
                                        }
                                        else
                                        {
                                            outlines.Add(bookMark);
                                            parentBookMark.Add("Kids", outlines);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The readers stay open until here because SetKidBookmark reads page text through
                // insertCatalogPdfReader.
                copyPdfReader.Close();
                insertCatalogPdfReader.Close();

                // Closing the document writes the output. Both input files are deleted afterwards.
                copy.Outlines = tempOutlines;
                document.Close();
                if (File.Exists(inputPdfFile))
                {
                    File.Delete(inputPdfFile);
                }

                if (File.Exists(addBookmarkPdfFile))
                {
                    File.Delete(addBookmarkPdfFile);
                }
            }
        }

        /// <summary>
        /// 查找出所有必须建立书签节点的数据
        /// </summary>
        /// <param name="pdfReader"></param>
        /// <param name="insertCatalogPageNo"></param>
        /// <param name="catalogTotalPages"></param>
        /// <param name="currentBookMark"></param>
        /// <param name="wordTemplateConfigs"></param>
        /// <param name="currentIdx"></param>
        /// <param name="tempBookmarks"></param>
        /// <param name="bookmarkIdxDict"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetKidBookmark(PdfReader pdfReader, int insertCatalogPageNo, int catalogTotalPages,
            INullValueDictionary<string, object> currentBookMark, IList<WordTemplateConfigInfo> wordTemplateConfigs,
            string currentIdx, Dictionary<string, INullValueDictionary<string, object>> tempBookmarks,
            Dictionary<string, string> bookmarkIdxDict)
        {
            // Recursively gives an outline entry a Kids list built from its template children.
            // Entries matched in SetOutlines are reused, and required nodes with no entry are
            // created by searching their title text between the previous child's page and the next
            // known chapter. Pages are tracked in numbering without the contents pages.
            var children = wordTemplateConfigs.Where(t => t.IsBuildBookMark == true && t.ParentIdx.ToString() == currentIdx).ToList();
            if (children.Count > 0)
            {
                var tempList = new List<INullValueDictionary<string, object>>();
                // oldStartPageNo carries the page reached so far, so each child's page and search
                // start no earlier than those of the child before it.
                var oldStartPageNo = GetBookmarkPage(insertCatalogPageNo, catalogTotalPages, currentIdx, currentBookMark, bookmarkIdxDict, 0);
                foreach (var child in children)
                {
                    string curIdx = child.Idx.ToString();
                    oldStartPageNo = GetBookmarkPage(insertCatalogPageNo, catalogTotalPages, curIdx, null, bookmarkIdxDict, oldStartPageNo);
                    // Entries matched in SetOutlines are reused and recursed into.
                    if (tempBookmarks.ContainsKey(curIdx))//如果构造过了，就从构造的缓存中去取值
                    {
                        var tempBook = tempBookmarks[curIdx];
                        oldStartPageNo = GetBookmarkPage(insertCatalogPageNo, catalogTotalPages, curIdx, tempBook, bookmarkIdxDict, oldStartPageNo);
                        SetKidBookmark(pdfReader, insertCatalogPageNo, catalogTotalPages, tempBook, wordTemplateConfigs, curIdx, tempBookmarks, bookmarkIdxDict);
                        tempList.Add(tempBook);
                    }
                    else //构造新的书签
                    {
                        // Children that are neither matched nor IsMustBuildBookMark get no entry.
                        if (child.IsMustBuildBookMark) //如果必须要建立书签，就需要构造出对应的书签
                        {
                            //找到下一个存在的章节，如果没有，就在文档的最后查找
                            var nextChapter = tempBookmarks.Where(x => Helper.ToDecimal(x.Key) > Helper.ToDecimal(child.Idx)).OrderBy(t => Helper.ToDecimal(t.Key)).FirstOrDefault();
                            var oldEndPageNo = oldStartPageNo;
                            if (!nextChapter.Equals(new KeyValuePair<string, INullValueDictionary<string, object>>()))
                            {
                                var nextStartPage = GetBookmarkPage(insertCatalogPageNo, catalogTotalPages, nextChapter.Key, nextChapter.Value, bookmarkIdxDict, oldStartPageNo);
                                // A next-chapter page of 0 means nothing was found, and the window
                                // ends where it starts.
                                if (nextStartPage != 0)
                                {
                                    oldEndPageNo = nextStartPage;
                                }
                            }
                            else
                            {
                                oldEndPageNo = pdfReader.NumberOfPages;
                            }

                            var tempBook = GetNewBookMark(pdfReader, insertCatalogPageNo, catalogTotalPages, child.Name, oldStartPageNo, oldEndPageNo);
                            if (tempBook != null)
                            {
                                // The new entry is cached in tempBookmarks, so later siblings see
                                // it as a known chapter when bounding their own search.
                                tempBookmarks.Add(curIdx, tempBook);
                                oldStartPageNo = GetBookmarkPage(insertCatalogPageNo, catalogTotalPages, curIdx, tempBook, bookmarkIdxDict, oldStartPageNo);
                                SetKidBookmark(pdfReader, insertCatalogPageNo, catalogTotalPages, tempBook, wordTemplateConfigs, curIdx, tempBookmarks, bookmarkIdxDict);
                                tempList.Add(tempBook);
                            }
                            else
                            {
                                // Title not found: debug builds of the main assembly throw, other
                                // builds log and leave the node out.
                                if (TypeExtension.IsMainAssemblyDebugBuild())
                                {
                                    throw new Exception("书签构造失败了：" + child.Name + "，请检查配置是否正确，文档中是否存在相应的内容");
                                }

                                LogHelper.WriteLog("书签构造失败了：" + child.Name + "，请检查配置是否正确，文档中是否存在相应的内容");
                            }
                        }
                    }
                }

                // Kids is added whenever the node has children in the template, even when none
                // produced an entry, giving an empty list.
                currentBookMark.Add("Kids", tempList);
            }
        }

        /// <summary>
        /// 找到书签页
        /// </summary>
        /// <param name="insertCatalogPageNo">插入目录的页码位置</param>
        /// <param name="catalogTotalPages">目录的页数</param>
        /// <param name="idx"></param>
        /// <param name="bookMark"></param>
        /// <param name="bookmarkIdxDict">书签的页码与标题对应集合(通过yPDF插入后的修正页码)</param>
        /// <param name="oldStartPage">原来的书签页码</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBookmarkPage(int insertCatalogPageNo, int catalogTotalPages, string idx,
            INullValueDictionary<string, object> bookMark, Dictionary<string, string> bookmarkIdxDict, int oldStartPage)
        {
            // Returns a page in numbering without the contents pages. That is the entry's own
            // page, minus the contents length when after the insertion page, raised to
            // oldStartPage; a later page recorded for this Idx in bookmarkIdxDict then wins.
            // Example: 2 contents pages at page 3, entry on 9 gives 7, oldStartPage 5 keeps 7, and
            // a key 'X_8' for this Idx returns 8.
            int bookmarkPage = 0; //通过word直接转换出来的书签省去了后来插入的目录占用的页面索引
            if (bookMark != null &&
                bookMark.TryGetValue("Page", out object obj) &&
                obj != null)
            {
                bookmarkPage = Helper.ToInt((obj.ToString()).Split(' ')[0]);
                if (bookmarkPage > insertCatalogPageNo)
                {
                    bookmarkPage = bookmarkPage - catalogTotalPages;
                }
            }

            bookmarkPage = oldStartPage > bookmarkPage ? oldStartPage : bookmarkPage;

            // Values of bookmarkIdxDict are Idx strings and keys end in '_page'. The first
            // matching key, in dictionary order, whose page is larger is returned.
            if (bookmarkIdxDict.ContainsValue(idx)) //此处找到的书签页码是通过添加了附件后修正的页码
            {
                foreach (var keyValue in bookmarkIdxDict)
                {
                    if (keyValue.Value == idx)
                    {
                        var key = Helper.ToInt(keyValue.Key.Split('_').LastOrDefault());
                        if (key > bookmarkPage)
                        {
                            return key;
                        }
                    }
                }
            }

            // 0 means nothing was found, so the previous page is kept.
            return bookmarkPage == 0 ? oldStartPage : bookmarkPage;
        }


        /// <summary>
        /// 设置新的书签
        /// </summary>
        /// <param name="pdfReader"></param>
        /// <param name="insertCatalogPageNo"></param>
        /// <param name="catalogTotalPages"></param>
        /// <param name="title"></param>
        /// <param name="startPage"></param>
        /// <param name="endPage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static INullValueDictionary<string, object> GetNewBookMark(PdfReader pdfReader, int insertCatalogPageNo,
            int catalogTotalPages, string title, int startPage, int endPage)
        {
            // Builds an outline entry at the first page in startPage..endPage (numbering without
            // the contents) where the title text occurs, placed at the hit's top-left. Returns
            // null for an empty title, an empty range or no hit.
            if (string.IsNullOrEmpty(title)) { return null; }
            for (int pageNo = startPage; pageNo <= endPage; pageNo++)
            {
                LocationTextExtractionStrategyEx strategy = new LocationTextExtractionStrategyEx();
                new PdfReaderContentParser(pdfReader).ProcessContent(pageNo, strategy);
                strategy.SearchKeywords(title);
                if (strategy.TextLocationInfo.Count > 0)
                {
                    var loc = strategy.TextLocationInfo[0].TopLeft.ToString().Split(',');
                    decimal x = Helper.ToDecimal(loc[0]);
                    decimal y = Helper.ToDecimal(loc[1]);
                    INullValueDictionary<string, object> dict = new NullValueDictionary<string, object>
                    {
                        { "Title", title }
                    };
                    var goPage = pageNo;
                    // Pages after the insertion page move by the contents length. Example:
                    // insertion page 3 with 2 contents pages turns a hit on page 6 into 8, while a
                    // hit on page 3 stays 3.
                    if (goPage > insertCatalogPageNo)
                    {
                        goPage += catalogTotalPages;
                    }

                    dict.Add("Page", string.Format("{0} XYZ {1} {2} 0", goPage, x, y));
                    dict.Add("Action", "GoTo");
                    return dict;
                }
            }


            return null;
        }
    }
}
