/*
 * Static helpers for TX Text Control documents and for images used when bidder files are
 * processed. ReplaceCheckBoxText and CheckChapterBookmarkExist each load a WordprocessingML file
 * into a ServerTextControl. The first rewrites tick and cross characters and saves the file back;
 * the second reports chapters whose bookmarks are absent. RemoveSpecialObjectInSelection,
 * SetSelection, SetInputPosition and IsEmptyPage work on an already open IFormattedText and move
 * its selection or input position. ResizeImage, CompressImage and ConvertImageToGrayscale redraw
 * bitmaps with System.Drawing, and CompressImage re-encodes as JPEG, calling itself until the
 * bytes fall below a target size; SplitJsbTextIdx computes a cut length for long text.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate
{
    /// <summary>
    /// Has only static members and no fields, so each method gets everything it works on through
    /// its parameters.
    /// </summary>
    public class TxFileUpdateBase
    {
        /// <summary>
        /// 替换复选框➫
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceCheckBoxText(BidderFileInfo prjFileInfo,string docUrl)
        {
            // A missing file is skipped without error: nothing is loaded, the version is not
            // stamped and nothing is saved.
            if (File.Exists(docUrl))
            {
                using (ServerTextControl textControl = new ServerTextControl())
                {
                    textControl.Create();

                    // The stream is disposed inside this block, before Save writes back to the
                    // same path.
                    using (FileStream inputStream = new FileStream(docUrl, FileMode.Open, FileAccess.ReadWrite))
                    {
                        textControl.Load(inputStream, StreamType.WordprocessingML);
                        inputStream.Close();
                    }

                    string str = "√";
                    // Application fields are rewritten through their own Text property, separately
                    // from the body scan below; ToList takes the matches before any field text
                    // changes.
                    foreach (ApplicationField field in textControl.ApplicationFields.Cast<ApplicationField>().Where(x => x.Text.Contains(str)).ToList())
                    {
                        field.Text = field.Text.Replace(str, Constants.WORD_CHECK);
                    }
                    // Finds every case-sensitive occurrence in the body: Find returns a position
                    // or -1, each search starts one past the previous hit, and each hit is
                    // selected and its text replaced with Constants.WORD_CHECK.
                    int int_0 = 0;
                    while (int_0 != -1)
                    {
                        int_0 = textControl.Find(str, int_0 + 1, FindOptions.MatchCase);
                        if (int_0 != -1)
                        {
                            int num2 = str.Length;
                            textControl.Select(int_0, num2);
                            textControl.Selection.Text = textControl.Selection.Text.Replace(str, Constants.WORD_CHECK);
                        }
                    }

                    // The same two passes run for the cross character, mapped to
                    // Constants.WORD_UNCHECK; int_0 is reset so the scan starts again from the
                    // front.
                    str = "╳";
                    foreach (ApplicationField field in textControl.ApplicationFields.Cast<ApplicationField>().Where(x => x.Text.Contains(str)).ToList())
                    {
                        field.Text = field.Text.Replace(str, Constants.WORD_UNCHECK);
                    }
                    int_0 = 0;
                    while (int_0 != -1)
                    {
                        int_0 = textControl.Find(str, int_0 + 1, FindOptions.MatchCase);
                        if (int_0 != -1)
                        {
                            int num2 = str.Length;
                            textControl.Select(int_0, num2);
                            textControl.Selection.Text = textControl.Selection.Text.Replace(str, Constants.WORD_UNCHECK);
                        }
                    }
                    // Stores the SoftVersion app setting on the passed-in BidderFileInfo object;
                    // it is not written into the document.
                    prjFileInfo.CreateSoftVersion = ConfigurationManager.AppSettings["SoftVersion"];
                    textControl.Save(docUrl, StreamType.WordprocessingML);
                }
            }
        }


        /// <summary>
        /// 检查章节书签是否存在，用于导入前检查模板是否变更
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckChapterBookmarkExist(BidderFileInfo prjFileInfo, List<WordTemplateConfigInfo> chatperList, out string errorMsg)
        {
            // Stays true unless some chapter has neither its plain bookmark nor the full
            // -start/-end pair, in which case every such chapter name is collected.
            bool isExist = true;
            errorMsg = "";

            List<string> errorNameList = new List<string>();
            using (ServerTextControl textControl = new ServerTextControl())
            {
                textControl.Create();

                string docUrl = "";
                foreach (WordTemplateConfigInfo chapter in chatperList)
                {
                    //没有报价清单的情况下不判断
                    if (chapter.BookMark == Constants.TECH_PROJECT_7_4_1 && prjFileInfo.ProjectInfoList.Any(x => x.Name == "是否录入报价" && (x.Value != "录入报价" && x.Value != "是报价制")))
                    {
                        continue;
                    }

                    if (docUrl != chapter.DocumentUrl)
                    {
                        // Chapter paths are relative to prjFileInfo.BaseDir; a missing file throws
                        // here instead of being reported through errorMsg.
                        using (FileStream inputStream = new FileStream(Path.Combine(prjFileInfo.BaseDir, chapter.DocumentUrl), FileMode.Open, FileAccess.ReadWrite))
                        {
                            textControl.Load(inputStream, StreamType.WordprocessingML);
                            inputStream.Close();
                        }

                        // Bookmark names come from the document targets. A chapter passes with a
                        // target named exactly its BookMark, or with both BookMark-start and
                        // BookMark-end; for a BookMark X, a document holding only X-start fails.
                        List<string> bookmarkList = textControl.DocumentTargets.Cast<DocumentTarget>().Select(x => x.TargetName).ToList();
                        if (!bookmarkList.Contains(chapter.BookMark))
                        {
                            if (!bookmarkList.Contains(chapter.BookMark + "-start") || !bookmarkList.Contains(chapter.BookMark + "-end"))
                            {
                                isExist = false;
                                errorNameList.Add(chapter.Name);
                            }
                        }
                    }
                }
            }

            if (!isExist)
            {
                // Failed chapter names are joined with the Chinese enumeration comma, and the
                // message asks the user to reset and re-import the template.
                errorMsg = string.Join("、", errorNameList) + "对应的书签未找到，请点击章节列表下方的【重置模板】按钮重新下载模板并导入";
            }
            return isExist;
        }

        /// <summary>
        /// 先将选中内容下不属于选中内容的特殊对象删掉
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveSpecialObjectInSelection(IFormattedText formattedText)
        {
            // The window is open on both ends: an object is collected only if its Start is
            // strictly above the selection start and strictly below start + length + 1. For a
            // selection at 10 with length 5, end is 16, so starts 11 to 15 are removed and one
            // starting exactly at 10 is kept.
            int start = formattedText.Selection.Start;
            int end = formattedText.Selection.Start + formattedText.Selection.Length + 1;
            List<DocumentTarget> docTargets = new List<DocumentTarget>();
            // Sorting by Start lets each loop stop at the first object past end; objects are only
            // collected here, and removal starts after all three kinds have been gathered.
            foreach (DocumentTarget docTarget in formattedText.DocumentTargets.OfType<DocumentTarget>().OrderBy(x => x.Start).ToList())
            {
                if (docTarget.Start > end)
                {
                    break;
                }
                else if (docTarget.Start > start && docTarget.Start < end)
                {
                    docTargets.Add(docTarget);
                }
            }
            List<TextField> textFields = new List<TextField>();
            foreach (TextField textField in formattedText.TextFields.OfType<TextField>().OrderBy(x => x.Start).ToList())
            {
                if (textField.Start > end)
                {
                    break;
                }
                else if (textField.Start > start && textField.Start < end)
                {
                    textFields.Add(textField);
                }
            }
            List<ApplicationField> appFields = new List<ApplicationField>();
            foreach (ApplicationField appField in formattedText.ApplicationFields.OfType<ApplicationField>().OrderBy(x => x.Start).ToList())
            {
                if (appField.Start > end)
                {
                    break;
                }
                else if (appField.Start > start && appField.Start < end)
                {
                    appFields.Add(appField);
                }
            }

            // Text fields go first, then application fields, then document targets.
            foreach (TextField textField in textFields)
            {
                formattedText.TextFields.Remove(textField, true);
            }
            foreach (ApplicationField appField in appFields)
            {
                formattedText.ApplicationFields.Remove(appField, true);
            }
            foreach (DocumentTarget docTarget in docTargets)
            {
                formattedText.DocumentTargets.Remove(docTarget);
            }
        }

        /// <summary>
        /// 设置Selection
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSelection(IFormattedText formattedText, int start, int length, bool isCheckLength = false)
        {
            // Only a ServerTextControl is acted on; any other IFormattedText keeps its selection.
            if (formattedText is ServerTextControl)
            {
                ServerTextControl tx = (ServerTextControl)formattedText;
                tx.Select(start, length);

                // With isCheckLength, while the control reports an empty selection the length is
                // cut by one and retried, down to 1. For example, length 3 that selects nothing
                // tries 2, then 1, and stops there even if the selection is still empty.
                if (isCheckLength)
                {
                    while (tx.Selection.Length == 0 && length > 1)
                    {
                        length--;
                        tx.Select(start, length);
                    }
                }
            }
        }

        /// <summary>
        /// 设置InputPosition
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetInputPosition(IFormattedText formattedText, int textPosition)
        {
            // Like SetSelection, this does nothing for an IFormattedText that is not a
            // ServerTextControl.
            if (formattedText is ServerTextControl)
            {
                ((ServerTextControl)formattedText).InputPosition = new InputPosition(textPosition);
            }
        }

        /// <summary>
        /// 不含特殊组件并且文本为空则空白页
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmptyPage(IFormattedText formattedText, int pageIndex)
        {
            // The current selection start is kept so the position can be restored on the
            // non-blank-text path and before returning true.
            int textPosition = formattedText.Selection.Start;
            TXTextControl.PageCollection pages = null;
            if (formattedText is ServerTextControl)
            {
                pages = ((ServerTextControl)formattedText).GetPages();
            }

            // pageIndex indexes the collection from GetPages directly; the page span checked below
            // is Start to Start + Length, inclusive.
            Page page = pages[pageIndex];
            int start = page.Start;
            int end = page.Start + page.Length;

            // Selects the page text starting one before page.Start; any non-whitespace character
            // makes the page non-empty.
            formattedText.Selection = new Selection(start - 1, page.Length);
            if (!string.IsNullOrWhiteSpace(formattedText.Selection.Text))
            {
                formattedText.Selection = new Selection(textPosition, 0);
                return false;
            }
            // Besides text, any text field, application field or table whose first cell starts
            // inside the span marks the page as not blank. A page holding only a field or an
            // empty-looking table therefore returns false.
            foreach (TextField textField in formattedText.TextFields)
            {
                if (textField.Start >= start && textField.Start <= end)
                {
                    return false;
                }
            }
            List<ApplicationField> appFields = new List<ApplicationField>();
            foreach (ApplicationField appField in formattedText.ApplicationFields)
            {
                if (appField.Start >= start && appField.Start <= end)
                {
                    return false;
                }
            }
            List<Table> tables = new List<Table>();
            foreach (Table table in formattedText.Tables)
            {
                if (table.Cells.Count > 0)
                {
                    // Cell (1, 1) is the first cell, and its start stands in for where the table
                    // begins.
                    int cellStart = table.Cells.GetItem(1, 1).Start;
                    if (cellStart >= start && cellStart <= end)
                    {
                        return false;
                    }
                }
            }

            // Puts the input position back before reporting the page as blank.
            SetInputPosition(formattedText, textPosition);

            return true;
        }

        /// <summary>
        /// 调整图片大小
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResizeImage(string inputImagePath, string outputImagePath, int width, int height)
        {
            // Stretches the image to exactly width by height without keeping the aspect ratio, and
            // always saves as JPEG whatever the output path's extension.
            Bitmap bmp = new Bitmap(width, height);
            using (var image = System.Drawing.Image.FromFile(inputImagePath))
            {
                var rect = new Rectangle(0, 0, width, height);

                //设置分辨率与原图片一致
                bmp.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                using (var graphicsDraw = Graphics.FromImage(bmp))
                {
                    // SourceCopy together with the TileFlipXY wrap mode keeps the pixels from
                    // blending with the empty canvas and avoids the faint edge border that bicubic
                    // scaling can draw.
                    graphicsDraw.CompositingMode = CompositingMode.SourceCopy;
                    graphicsDraw.CompositingQuality = CompositingQuality.HighQuality;
                    graphicsDraw.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphicsDraw.SmoothingMode = SmoothingMode.HighQuality;
                    graphicsDraw.PixelOffsetMode = PixelOffsetMode.HighQuality;

                    using (var imgAttrbutes = new ImageAttributes())
                    {
                        imgAttrbutes.SetWrapMode(WrapMode.TileFlipXY);
                        graphicsDraw.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttrbutes);
                    }
                }
            }
            bmp.Save(outputImagePath, ImageFormat.Jpeg);
        }

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="imageBytes">字节流</param>
        /// <param name="compression">质量（100-0）</param>
        /// <param name="size">目标大小</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CompressImage(byte[] imageBytes, int compression, int size, int width, int height)
        {
            //已区别出是草图,无需压缩
            if (compression <= 50 || (compression == 70 && (width > 4000 || height > 4000)))
            {
                // Returned unchanged at quality 50 or lower, or at exactly 70 with a side over
                // 4000 pixels. Because each retry lowers quality by 5, the 50 floor is also what
                // ends the recursion.
                return imageBytes;
            }

            //压缩高清图
            if (compression <= 90)
            {
                // For quality up to 90 with a side over 4000, the shorter side becomes 1400 and
                // the longer side is scaled by the same ratio, with quality forced to 60. For
                // example, 6000x4500 becomes 1866 (6000*1400/4500, integer division) by 1400.
                if (width > 4000 || height > 4000)
                {
                    var shortSize = width > height ? height : width;
                    if (shortSize > 1400)
                    {
                        if (width > height)
                        {
                            height = 1400;
                            width = width * 1400 / shortSize;
                        }
                        else
                        {
                            width = 1400;
                            height = height * 1400 / shortSize;
                        }
                        compression = 60;
                    }
                }
            }

            using (MemoryStream ms = new MemoryStream(imageBytes))
            {
                // Only the local reference is cleared; the MemoryStream still reads the same
                // bytes.
                imageBytes = null;
                using (Bitmap img = new Bitmap(ms))//图片源实体
                {
                    Bitmap canvas = new Bitmap(width, height);//目标画布
                    // The canvas is set to 96 DPI when quality is below 60 or a side is still over
                    // 4000.
                    if (compression < 60 || width > 4000 || height > 4000)
                    {
                        canvas.SetResolution(96, 96);
                    }
                    using (Graphics gp = Graphics.FromImage(canvas))//绘制实体
                    {
                        Rectangle rectangleToDraw = new Rectangle(0, 0, width, height);
                        // The canvas is filled with WhiteSmoke first, so transparent parts of the
                        // source come out in that colour in the JPEG.
                        gp.Clear(Color.WhiteSmoke);
                        gp.CompositingQuality = CompositingQuality.HighQuality;
                        gp.SmoothingMode = SmoothingMode.HighQuality; //使图形平滑
                        gp.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        gp.DrawImage(img, rectangleToDraw);
                        gp.Dispose();

                        EncoderParameters encoderParameters = new EncoderParameters(1);//创建EncoderParameters对象参数个数为1
                        encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, compression);//压缩0-100
                        // The JPEG Quality parameter takes the current compression value.
                        ImageCodecInfo codec = GetCodecInfo(ImageFormat.Jpeg);//设置编码为jpeg

                        using (MemoryStream ms2 = new MemoryStream())//内存流储存目标图
                        {
                            canvas.Save(ms2, codec, encoderParameters);
                            byte[] resultBytes = new byte[ms2.Length];
                            ms2.Position = 0;
                            ms2.Read(resultBytes, 0, resultBytes.Length);
                            ms2.Close();
                            ms2.Dispose();

                            // The result must be strictly smaller than size. Otherwise the new
                            // bytes are compressed again at 5 lower quality with the same
                            // dimensions, for example 80, 75, 70 and so on, until the result fits
                            // or the early return hands back the input.
                            if (resultBytes.Length < size)
                            {
                                return resultBytes;
                            }

                            return CompressImage(resultBytes, compression - 5, size, width, height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the codec whose FormatID matches the format's Guid, and throws ArgumentException
        /// when none matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ImageCodecInfo GetCodecInfo(ImageFormat format)
        {
            foreach (ImageCodecInfo info in ImageCodecInfo.GetImageDecoders())
            {
                if (info.FormatID == format.Guid)
                {
                    return info;
                }
            }

            throw new ArgumentException("Don't Support This Image Format", "format");
        }

        /// <summary>
        /// 转化成7和7.1灰度，兼容复制
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ConvertImageToGrayscale(Bitmap original, int compression, int size, bool isNotGray = false)
        {
            // With isNotGray, the original is serialized unchanged through ImageConverter and only
            // compressed when it is size bytes or larger.
            if (isNotGray)
            {
                ImageConverter converterx = new ImageConverter();
                byte[] res = (byte[])converterx.ConvertTo(original, typeof(byte[]));
                if (res.Length < size)
                {
                    return res;
                }

                return CompressImage(res, compression, size, original.Width, original.Height);
            }

            Bitmap tempBitmap = new Bitmap(original.Width, original.Height);
            Graphics g = Graphics.FromImage(tempBitmap);
            // Each colour channel becomes 0.3 R + 0.59 G + 0.11 B, the common luminance weights,
            // while alpha passes through; for example, pure red (255,0,0) becomes about 76 on all
            // three channels.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]
                { //RGBA 的缩放因子：R, G, B, A
                    new float[] {0.3f,0.3f,0.3f,0,0},
                    new float[] {0.59f,0.59f,0.59f,0,0},
                    new float[] {0.11f,0.11f,0.11f,0,0},
                    new float[] {0,0,0,1,0},
                    new float[] {0,0,0,0,1}
                }); //定义颜色矩阵
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorMatrix(colorMatrix);
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0,
            original.Width, original.Height, GraphicsUnit.Pixel, imageAttributes);
            g.Dispose();

            ImageConverter converter = new ImageConverter();
            // The gray bitmap is serialized with ImageConverter; once it is size bytes or larger,
            // CompressImage takes over using the unchanged dimensions.
            byte[] result = (byte[])converter.ConvertTo(tempBitmap, typeof(byte[]));
            if (result.Length < size)
            {
                return result;
            }

            return CompressImage(result, compression, size, tempBitmap.Width, tempBitmap.Height);
        }

        /// <summary>
        /// 根据长度切分JsbText
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int SplitJsbTextIdx(string contentText, int maxLength)
        {
            // Shortens the text until Helper.GetTextLength, measured with line breaks removed, is
            // within maxLength, then returns the prefix length. Text already within the limit
            // returns its full length.
            string tmpText = contentText;
            int sliceTextLength = tmpText.Length;
            while (Helper.GetTextLength(tmpText.Replace(Environment.NewLine, "").Replace("\n", "")) > maxLength)
            {
                // Text longer than maxLength + 100 characters is first cut to that window with
                // leading line-break characters stripped, and the window size becomes the fallback
                // slice length.
                int every = maxLength + 100;
                if (tmpText.Length > every)
                {
                    tmpText = tmpText.Substring(0, every).TrimStart(Environment.NewLine.ToArray());
                    sliceTextLength = every;
                }

                bool isNoBack = false;
                // Cut points are tried in order: the last Environment.NewLine, then the last 。,
                // then the last \n, then just after the last ，; after each cut the loop measures
                // again.
                if (tmpText.IndexOf(Environment.NewLine) > -1)
                {
                    string tmpString = tmpText.Substring(0, tmpText.LastIndexOf(Environment.NewLine));
                    if (!string.IsNullOrEmpty(tmpString))
                    {
                        tmpText = tmpString;
                        continue;
                    }
                    // A newline at the very start leaves an empty prefix, so isNoBack skips the 。
                    // and \n cuts and goes on to the comma.
                    isNoBack = true;
                }

                if (!isNoBack && tmpText.IndexOf("。") > -1)
                {
                    string tmpString = tmpText.Substring(0, tmpText.LastIndexOf("。"));
                    if (!string.IsNullOrEmpty(tmpString))
                    {
                        if (tmpString == tmpText)
                        {
                            tmpString = tmpText.Substring(0, tmpText.LastIndexOf("。") - 20);
                        }
                        tmpText = tmpString;
                        continue;
                    }
                }

                if (!isNoBack && tmpText.IndexOf("\n") > -1)
                {
                    string tmpString = tmpText.Substring(0, tmpText.LastIndexOf("\n"));
                    if (!string.IsNullOrEmpty(tmpString))
                    {
                        if (tmpString == tmpText)
                        {
                            tmpString = tmpText.Substring(0, tmpText.LastIndexOf("\n") - 20);
                        }
                        tmpText = tmpString;
                        continue;
                    }
                }

                if (tmpText.IndexOf("，") > -1)
                {
                    string tmpString = tmpText.Substring(0, tmpText.LastIndexOf("，") + 1);
                    if (!string.IsNullOrEmpty(tmpString))
                    {
                        // When ， is the last character, cutting after it would not shorten the
                        // text, so the cut falls 20 characters before the comma instead.
                        if (tmpString == tmpText)
                        {
                            tmpString = tmpText.Substring(0, tmpText.LastIndexOf("，") - 20);
                        }
                        tmpText = tmpString;
                        continue;
                    }
                }

                // With no usable mark, sliceTextLength drops by 100 until it is below the current
                // length, and the text is cut there; for example, a window of 600 on 600
                // characters cuts to 500, and 450 characters cut to 400.
                while (sliceTextLength >= tmpText.Length)
                {
                    sliceTextLength -= 100;
                }

                tmpText = tmpText.Substring(0, sliceTextLength);
            }

            // The returned value is the length of the final prefix, which is the index just past
            // its last kept character in contentText.
            return tmpText.Length;
        }
    }
}
