/*
 * Copies, deletes, renames and inspects files and folders, hashes file contents, and re-encodes
 * images as JPEG until they fit a size limit. The copy and delete paths clear read-only and hidden
 * attributes before they overwrite or remove anything, so those flags do not block them. There are
 * two image shrinkers, and both recurse. The Image overload lowers JPEG quality by 5 on each pass.
 * The byte-array overload first scales very large pictures down, then lowers quality. SaveFile is
 * the only method that takes the shared lock, and all hash helpers go through one algorithm
 * switch.
 */
namespace FileVerification.Common
{
    using Aspose.Pdf.Facades;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Media.Imaging;

    public class FileHelper
    {
        /// <summary>
        /// Serializes every SaveFile call within this process, whichever file each call targets.
        /// </summary>
        private static Object _thisLock;
        /// <summary>
        /// Creates the lock object and the value -1 that IsOccupied compares _lopen's result with;
        /// an IntPtr cannot be a const, so it is set here.
        /// </summary>
        static FileHelper()
        {
            _thisLock = new object();
            HFILE_ERROR = new IntPtr(-1);
        }

        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="sourceDirectory">源文件夹路径</param>
        /// <param name="destDirectory">目标文件夹路径</param>
        /// <param name="isClearDestDir">是否清空目标文件夹</param>
        public static void CopyDirectory(string sourceDirectory, string destDirectory, bool isClearDestDir = false)
        {
            // A missing source folder is created rather than reported, so the copy then runs over
            // an empty folder.
            if (!Directory.Exists(sourceDirectory))
            {
                Directory.CreateDirectory(sourceDirectory);
            }
            if (!Directory.Exists(destDirectory))
            {
                Directory.CreateDirectory(destDirectory);
            }
            else
            {
                // Clearing only applies when the destination already exists. Delete(true) removes
                // everything below it, and the folder is then recreated for the copy.
                if (isClearDestDir)
                {
                    Directory.Delete(destDirectory, true);
                    Directory.CreateDirectory(destDirectory);
                }
            }
            // Files at this level are copied first, then each subfolder recurses with its own
            // path; e.g. src\a\x.txt lands at dest\a\x.txt. The recursive calls pass no clear
            // flag, so only the top destination can be emptied.
            CopyFileWithDirectory(sourceDirectory, destDirectory);
            DirectoryInfo dir = new DirectoryInfo(sourceDirectory);
            DirectoryInfo[] dirs = dir.GetDirectories();

            foreach (DirectoryInfo t in dirs)
            {
                string destDirectorys = destDirectory + @"\" + t.Name;
                CopyDirectory(t.FullName, destDirectorys);
            }
        }

	    /// <summary>
	    /// 拷贝非文件夹(保留文件夹路径)
	    /// </summary>
	    /// <param name="sourceDirectory"></param>
	    /// <param name="destDirectory"></param>
	    /// <returns></returns>
	    public static void CopyFileWithDirectory(string sourceDirectory, string destDirectory)
        {
            string[] files = Directory.GetFiles(sourceDirectory);
            foreach (string t in files)
            {
                // Each target keeps the source's file name inside destDirectory. FileCopy
                // overwrites an existing target and clears its read-only and hidden flags.
                string destName = destDirectory + @"\" + System.IO.Path.GetFileName(t);
                if (File.Exists(destName))
                {
                    FileCopy(t, destName);
                }
                else
                {
                    FileCopy(t, destName);
                }
            }
        } 

        /// <summary>
        /// 检查文件是否为doc 或docx 文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CheckExtensionIsDocOrDocx(string fileName)
        {
            // Example: "Report.DOCX" gives ".DOCX", which is lowercased to ".docx" and matches. A
            // name without an extension yields an empty string and returns false. The check uses
            // the name only; the file is never read.
            string extension = System.IO.Path.GetExtension(fileName);
            if (!string.IsNullOrEmpty(extension))
            {
                extension = extension.ToLower();
                if (extension == ".doc" || extension == ".docx" || extension== ".wps") return true;
            }
            return false;
        }

        public static string GetNewFileNameWithExists(string fileName)
        {
            // Recurses, adding "副本" before the extension for as long as the name is taken. For
            // example, if a.txt and a副本.txt both exist, the result is a副本副本.txt.
            if (!File.Exists(fileName)) return fileName;
            string newName = System.IO.Path.GetFileNameWithoutExtension(fileName) + "副本" 
                + System.IO.Path.GetExtension(fileName);
            newName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fileName) ?? "", newName);
            return GetNewFileNameWithExists(newName);
        }

        /// <summary>
        /// 获取有效的文件名
        /// 去除包含的windows中定义的文件夹的非法字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string ToValidFileName(string fileName)
        {
            // Drops each character found in the set and keeps the rest in order; e.g. "a:b?.txt"
            // becomes "ab.txt". Null or empty input returns "".
            if (string.IsNullOrEmpty(fileName)) return "";
            var chars = "/\\:*?<>|\r\n";
            string outFileName = "";
            for(int i = 0; i < fileName.Length; i++)
            {
                string chs = fileName[i].ToString();
                if (!chars.Contains(chs)) outFileName += chs;
            }
            return outFileName;
        }

	    /// <summary>
	    /// 删除文件
	    /// </summary>
	    /// <param name="info">包含的文件夹</param>
	    /// <returns></returns>
	    public static void DeleteFileByDirectory(DirectoryInfo info)
        {
            // Works depth-first, so child folders are removed before this folder's files and
            // before the folder itself. Each file loses ReadOnly, Hidden and Archive first,
            // because deleting a read-only file fails. The folder's own flags are cleared the same
            // way before the final delete.
            foreach (DirectoryInfo d in info.GetDirectories())
            {
                DeleteFileByDirectory(d);
            }
            foreach (FileInfo f in info.GetFiles())
            {
                f.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
                f.Delete();
            }
            info.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
            info.Delete(true);
        }

        /// <summary>
        /// 判断是否是PDF文件
        /// </summary>
        /// <param name="pdfFileName">文件路径</param>
        /// <returns></returns>
        public static bool IsPdfFile(string pdfFileName)
        {
            // There are two gates. The name must end in ".pdf" in any letter case, and then Aspose
            // opens the file and reports whether its content is PDF. Any exception, such as one
            // for a missing or locked file, yields false instead of propagating.
            if (string.IsNullOrEmpty(pdfFileName)) return false;
            string pdfFileNameLower = pdfFileName.ToLower();
            if (!pdfFileNameLower.EndsWith(".pdf")) return false;
            try
            {
                using (PdfFileInfo pdf = new PdfFileInfo(pdfFileName))
                {
                    var d = pdf.IsPdfFile;
                    pdf.Close();
                    pdf.Dispose();
                    return d;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the size in kilobytes of the image re-encoded in its RawFormat, not its size on
        /// disk; e.g. 1536 encoded bytes return 1.5.
        /// </summary>
        public static decimal GetImageMemorySize(Image img)
        {
            using (var bmp = new Bitmap(img))
            {
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, img.RawFormat);
                    var imageBytes = ms.ToArray();
                    ms.Close();

                    return imageBytes.Length * (decimal)1.0 / 1024;
                }
            }
        }

	    /// <summary>
	    /// 获取图片并压缩图片
	    /// </summary>
	    /// <param name="filePath"></param>
	    /// <returns></returns>
	    public static Image GetWordInsertImage(string filePath)
        {
            // Re-encodes the file as JPEG in memory, reloads it and passes it to CompressImage
            // with the defaults, quality 90 and a 1024 KB limit. The stream behind image2 stays
            // open, because a GDI+ Image loaded from a stream needs that stream for its whole
            // lifetime.
            MemoryStream ms = new MemoryStream();
            System.Drawing.Bitmap bmp = new Bitmap(filePath);
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] bmpBytes = ms.GetBuffer();
            MemoryStream stream = new MemoryStream(bmpBytes);
            Image image2 = Image.FromStream(stream);
            return CompressImage(image2);
        }

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="sImage"></param>
        /// <param name="flag"></param>
        /// <param name="size">图片最大体积(kb)</param>
        /// <param name="sfsc">是否是已经存在的图片</param>
        /// <returns></returns>
        public static Image CompressImage(Image sImage, int flag = 90, int size = 1024, bool sfsc = true)
        {
            // size is in kilobytes, matching GetImageMemorySize. With sfsc true, an image already
            // under the limit comes back unchanged, e.g. 800 KB against 1024. With sfsc false, the
            // image is always re-encoded.
            if (sfsc && GetImageMemorySize(sImage) < size)
            {//已经存在的图片已压缩过且小于size不再压缩
                return sImage;
            }
            // Used only by the fallback branch, which re-saves in the source's own format when no
            // JPEG encoder is found.
            var format = sImage.RawFormat;

            int iWidth = 0;
            int iHeight = 0;
            var size2 = new Size(sImage.Width, sImage.Height);
            iWidth = size2.Width;
            iHeight = size2.Height;

            // The new bitmap has the same pixel size as the source, so this overload never shrinks
            // dimensions; only re-saving at a lower quality reduces the byte count.
            Bitmap ob = new Bitmap(iWidth, iHeight);

            // The canvas is filled with WhiteSmoke before the source is drawn over it, so
            // transparent areas end up WhiteSmoke.
            Graphics g = Graphics.FromImage(ob);
            g.Clear(Color.WhiteSmoke);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            g.DrawImage(sImage, new Rectangle(0, 0, iWidth, iHeight), 0, 0, sImage.Width, sImage.Height, GraphicsUnit.Pixel);

            g.Dispose();

            //以下代码为保存图片时，设置压缩质量 
            System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
            long[] qy = new long[1];
            // flag is the JPEG quality, and each recursive pass lowers it by 5.
            qy[0] = flag;//设置压缩的比例1-100
            System.Drawing.Imaging.EncoderParameter eParam =
                new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality,
                qy);
            ep.Param[0] = eParam;

            try
            {
                System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                System.Drawing.Imaging.ImageCodecInfo jpegICI = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    // The JPEG encoder is chosen by matching its description text.
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICI = arrayICI[x];//设置JPEG编码 
                        break;
                    }
                }
                if (jpegICI != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        // Saved with the JPEG codec and the quality built above.
                        ob.Save(ms, jpegICI, ep);
                        // The image reads from its own copy, since ms is closed below.
                        var imageResult = Image.FromStream(new MemoryStream(ms.ToArray()));
                        ms.Close();
                        // Example with size 1024: if quality 90 gives 1300 KB, the method retries
                        // at 85 using that result. Passes continue until the image is under the
                        // limit or a pass at quality 5 has run, and then the last result is
                        // returned even if it is still too large. Each pass re-encodes the
                        // previous pass's output, so the losses add up.
                        if (GetImageMemorySize(imageResult) > size)
                        {
                            // Still over the caller's limit: again at a lower quality.
                            return flag > 5 ? CompressImage(imageResult, flag - 5, size, true) : imageResult;
                        }
                        return imageResult;
                    }
                }
                else
                {
                    using (var ms = new MemoryStream())
                    {
                        // Without a JPEG encoder, the bitmap is re-saved once in its original
                        // format, with no quality setting and no size check.
                        ob.Save(ms, format);
                        var imageResult = Image.FromStream(new MemoryStream(ms.ToArray()));
                        ms.Close();
                        return imageResult;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while encoding is logged and returns null, so callers such as
                // GetWordInsertImage can receive null. The finally block still disposes ob.
                LogHelper.WriteLog("原图片压缩失败" + ex);
                return null;
            }
            finally
            {
                ob.Dispose();
            }
        }

        /// <summary>
        /// 保存文件 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="content"></param>
        public static void SaveFile(string fileName, string content)
        {
            // The folder is created outside the lock, before any write happens.
            var direName = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(direName))
                Directory.CreateDirectory(direName);

            lock (_thisLock)
            {
                // The old file is removed first, even if it is read-only or hidden, so
                // OpenOrCreate starts from zero bytes. Otherwise, content shorter than the old
                // file would leave old bytes at the end.
                if (File.Exists(fileName))
                    DeleteFile(fileName);

                using (var fs = new FileStream(fileName, FileMode.OpenOrCreate))
                {
                    try
                    {
                        // Encoding.UTF8.GetBytes writes no byte order mark, so the file holds only
                        // the encoded text.
                        var bytes = System.Text.Encoding.UTF8.GetBytes(content);
                        fs.Write(bytes, 0, bytes.Length);
                    }
                    finally
                    {
                        fs.Flush();
                        fs.Close();
                    }
                }
            }
        }

        /// <summary> 计算文件的 MD5 值 </summary>
        public static string MD5File(string fileName)
        {
            // Returns uppercase hex without separators, or string.Empty when the file does not
            // exist.
            return MakeHash(fileName, "MD5");
        }

        /// <summary> 计算流的 MD5 值 </summary>
        public static string MD5File(Stream fs)
        {
            // Hashes from the stream's current position to its end and leaves the stream open; the
            // caller owns it.
            return MakeHash(fs, "MD5");
        }

        /// <summary> 计算文件的 SHA1 值 </summary>
        public static string SHA1File(string fileName)
        {
            return MakeHash(fileName, "SHA1");
        }

        /// <summary> 计算流的 SHA1 值 </summary>
        public static string SHA1File(Stream fs)
        {
            return MakeHash(fs, "SHA1");
        }

        static string MakeHash(string fileName, string method)
        {
            // A missing path returns string.Empty rather than a hash. The stream opens read-only
            // and is closed in finally even if hashing throws.
            if (!File.Exists(fileName))
                return string.Empty;

            var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            try
            {
                var btRetVal = ComputeHash(fs, method);
                return FormatHashString(btRetVal);
            }
            finally
            {
                fs.Close();
            }
        }

        static string MakeHash(Stream fs, string method)
        {
            var btRetVal = ComputeHash(fs, method);
            return FormatHashString(btRetVal);
        }

        static byte[] ComputeHash(Stream fs, string method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            System.Security.Cryptography.HashAlgorithm hashobj;
            // The name comparison ignores case, so "md5" and "Sha1" work too. Any other name
            // throws, and a null name throws ArgumentNullException above.
            if (string.Compare(method, "SHA1", true) == 0)
                hashobj = System.Security.Cryptography.SHA1.Create();
            else if (string.Compare(method, "MD5", true) == 0)
                hashobj = System.Security.Cryptography.MD5.Create();
            else
                throw new Exception("无效的操作");
            return hashobj.ComputeHash(fs);
        }

        static string FormatHashString(byte[] btRetVal)
        {
            // BitConverter produces text like "0A-FF-3C", and removing the dashes gives "0AFF3C".
            // An MD5 therefore becomes 32 hex characters and a SHA1 40.
            return BitConverter.ToString(btRetVal).Replace("-", "");
        }

        public static IEnumerable<string> GetFiles(string path, string searchPatternExpression = "", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            // Files are streamed as the caller iterates instead of being collected up front.
            // searchOption decides whether subfolders are searched.
            return Directory.EnumerateFiles(path, searchPatternExpression, searchOption);
        }

        /// <summary>
        /// Each pattern is searched in parallel and the results are merged, so their order is not
        /// fixed. A file that matches two patterns, e.g. "*.doc" and "a*", appears twice.
        /// </summary>
        public static IEnumerable<string> GetFiles(string path, string[] searchPatterns, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            // ReSharper disable once PossibleNullReferenceException
            return searchPatterns.AsParallel().SelectMany(searchPattern => GetFiles(path, searchPattern, searchOption));
        }

        /// <summary>
        /// 生成新的文件名称
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="newName"></param>
        /// <param name="newNameWithExtension">包含新文件名后缀名,如果为true则newName必须包含后缀后缀名</param>
        /// <returns></returns>
        public static string ChangeFileName(string fileName, string newName, bool newNameWithExtension = true)
        {
            // Example with C:\d\old.txt: newName "new.pdf" with true gives C:\d\new.pdf, while
            // newName "new" with false keeps the old extension and gives C:\d\new.txt.
            if (newNameWithExtension)
            {
                return Path.Combine(Path.GetDirectoryName(fileName)
                    // ReSharper disable once AssignNullToNotNullAttribute
                    , newName);
            }
            else
            // ReSharper disable once AssignNullToNotNullAttribute
            return Path.Combine(Path.GetDirectoryName(fileName),
                newName + Path.GetExtension(fileName));
        }

        /// <summary>
        /// 判断指定文件是否是word文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsWordFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            var pathLower = path.ToLower();
            // Matches on the end of the path only, in any letter case, and reads no file content.
            return pathLower.EndsWith("doc") || pathLower.EndsWith("docx") || pathLower.EndsWith("wps");
        }

        /// <summary>
        /// 清空文件夹
        /// </summary>
        /// <param name="dir"></param>
        public static void ClearDir(string dir)
        {
            // Empties dir but keeps the folder itself, and a missing folder does nothing. Files
            // lose their read-only and hidden flags before File.Delete removes them.
            if (!Directory.Exists(dir)) return;
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(d))
                {
                    FileInfo fi = new FileInfo(d);
                    if (fi.IsReadOnly)
                        fi.IsReadOnly = false;
                    fi.Attributes = fi.Attributes & ~FileAttributes.Hidden;
                    File.Delete(d);
                }
                else
                {
                    DirectoryInfo d1 = new DirectoryInfo(d);
                    // Directory.Delete without recursion needs an empty folder, so non-empty
                    // subfolders are emptied by recursion first.
                    if (d1.GetFileSystemInfos().Length != 0)
                    {
                        ClearDir(d1.FullName);////递归删除子文件夹
                    }
                    Directory.Delete(d);
                }
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void DeleteFile(string filePath)
        {
            // Clears only the flags that would block deletion; a missing path does nothing.
            if (File.Exists(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                if (fileInfo.IsReadOnly) fileInfo.IsReadOnly = false;
                fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.Hidden;
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="targetPath"></param>
        public static void FileCopy(string sourcePath, string targetPath)
        {
            // File.Copy with overwrite fails on a read-only target, so that flag is cleared before
            // the copy.
            if (File.Exists(targetPath))
            {
                FileInfo fileInfo = new FileInfo(targetPath);
                if (fileInfo.IsReadOnly)
                    fileInfo.IsReadOnly = false;
            }
            // Any missing parent folders of the target are created first, so copying into a new
            // tree works.
            var targetDictory = Path.GetDirectoryName(targetPath);
            // ReSharper disable once AssignNullToNotNullAttribute
            if (!Directory.Exists(targetDictory)) Directory.CreateDirectory(targetDictory);
            File.Copy(sourcePath, targetPath, true);
            // The copy takes on the source's attributes, so read-only and hidden are cleared
            // afterwards to leave the target writable and visible.
            var fileInfo2 = new FileInfo(targetPath);
            if (fileInfo2.IsReadOnly)
                fileInfo2.IsReadOnly = false;
            fileInfo2.Attributes = fileInfo2.Attributes & ~FileAttributes.Hidden;
        }

        /// <summary>
        /// Name: 详情文件，系统设置为只读后,执行以下操作，解除只读状态，使文件可写可删
        /// </summary>
        /// <param name="filePath">文件路径，包含文件全名</param>
        public static void SetFileEditable(string filePath)
        {
            // Missing files are ignored. For an existing file, only the read-only and hidden flags
            // are removed.
            if (File.Exists(filePath))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.IsReadOnly)
                    fileInfo.IsReadOnly = false;
                fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.Hidden;
            }
        }

        /// <summary>
        /// 生成新的文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="formatStr">格式化字符串如 “副本{0}”</param>
        /// <returns></returns>
        public static string GetNewFileName(string fileName, string formatStr = "副本{0}")
        {
            // formatStr is inserted before the last '.', and {0} takes a counter. For example, if
            // C:\d\a.txt exists, the candidates are C:\d\a副本0.txt, then 1, 2 and so on until an
            // unused name is found. A name that does not exist is returned as given.
            if (File.Exists(fileName))
            {
                int indexFileNameExtension = fileName.LastIndexOf('.');
                fileName = fileName.Insert(indexFileNameExtension, formatStr);
                int index = 0;
                string newFileName = String.Format(fileName, index);
                while (File.Exists(newFileName))
                {
                    newFileName = String.Format(fileName, index);
                    index++;
                }
                // 如此while语句可以确保newFileName是不存在的文件路径，返回正常路径的文件名给调用者
                return newFileName;
            }
            return fileName;
        }

        /// <summary>
        /// 判断扩展名是否符合要求
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static bool CheckExtension(string fileName, string filter)
        {
            // filter uses the dialog form "label|patterns|label|patterns", and an empty filter
            // accepts any name.
            if (string.IsNullOrEmpty(filter)) return true;
            List<string> extensions = filter.Split('|').Select(x => x.ToLower().Trim()).ToList();
            // Removing from the end keeps the remaining indices stable. Dropping the even
            // positions leaves only the pattern parts; e.g. "Word|*.doc;*.docx|All|*.*" leaves
            // "*.doc;*.docx" and "*.*".
            for (int i = extensions.Count - 1; i >= 0; i--)
            {
                if (i % 2 == 0)
                {
                    extensions.RemoveAt(i);
                }
            }
            string extension = Path.GetExtension(fileName);
            if (!string.IsNullOrEmpty(extension))
            {
                // A pattern "*.ext" of a lowercased part split on ';' takes that extension; "*.*" takes any file.
                var extensionLower = "*" + extension.ToLower();
                // Example: "Plan.DOCX" gives "*.docx", which matches the first part above. A name
                // without an extension passes only if some part holds "*.*".
                return extensions.Any(x => x.Split(';').Select(p => p.Trim()).Any(p => p == "*.*" || p == extensionLower));
            }
            else
                return extensions.Any(x => x.Split(';').Any(p => p.Trim() == "*.*"));
        }

        /// <summary>
        /// 将图片路径转换为 BitmapSource
        /// </summary>
        /// <param name="imagePath">图片路径</param>
        /// <returns></returns>
        public static BitmapImage GetBitmapImage(string imagePath)
        {
            // The whole file is read into memory and closed before decoding, so the image does not
            // keep the file open. The MemoryStream stays as the image's source.
            using (var fs = new FileStream(imagePath, FileMode.Open))
            {
                byte[] byData = new byte[fs.Length];
                fs.Read(byData, 0, byData.Length);
                fs.Close();

                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = new MemoryStream(byData);
                bitmap.EndInit();
                return bitmap;
            }
        }

        public static BitmapSource GetBitMapSourceFromBitmap(Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap handle that .NET does not free. DeleteObject
            // releases it after WPF has copied the pixels; otherwise each call would leak a GDI
            // handle.
            IntPtr intPtr = bitmap.GetHbitmap(); //从GDI+ Bitmap创建GDI位图对象
            BitmapSource result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                intPtr,
                IntPtr.Zero,
                System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            DeleteObject(intPtr);
            return result;
        }

        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Saved as lossless BMP and then rewound, because Save leaves the position at the
                // end.
                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                memoryStream.Position = 0;

                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes everything during EndInit, so the stream can be disposed when the
                // using block ends. Freeze makes the result read-only and usable from other
                // threads.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();

                return bitmapImage;
            }
        }

        /// <summary>
        /// Frees GDI objects such as the handle returned by GetHbitmap.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);

        /// <summary>
        /// Flags for _lopen: read-write access without denying sharing to others.
        /// </summary>
        public const int OF_READWRITE = 2;
        public const int OF_SHARE_DENY_NONE = 0x40;
        public static readonly IntPtr HFILE_ERROR;

        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);
        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        public static bool IsOccupied(string filePath)
        {
            // Open the file.
            var vHandle = _lopen(filePath, OF_READWRITE | OF_SHARE_DENY_NONE);

            // Close the file.
            CloseHandle(vHandle);
            // _lopen returns HFILE_ERROR when the file cannot be opened for read-write, e.g. while
            // another process holds it exclusively, and true is returned in that case. A missing
            // file also fails to open and so also returns true.
            return vHandle == HFILE_ERROR;
        }

        public static void CompressImages(string imageFolder)
        {
            if (!Directory.Exists(imageFolder)) return;
            // Collects .png and .jpg files from all subfolders. Each one is shrunk toward 102400
            // bytes starting at quality 60 and written back as JPEG data under its original name,
            // so a .png keeps its name but holds JPEG data.
            var allImageFiles = Directory.EnumerateFiles(imageFolder, "*.png", SearchOption.AllDirectories).ToList();
            allImageFiles.AddRange(Directory.EnumerateFiles(imageFolder, "*.jpg", SearchOption.AllDirectories));
            foreach (var imageFile in allImageFiles)
            {
                var imageBytes = File.ReadAllBytes(imageFile);
                using (var ms = new MemoryStream(imageBytes))
                {
                    var image = Image.FromStream(ms);
                    // The decoded image is used only to supply the width and height.
                    var resultBytes = CompressImage(imageBytes, 60, 102400, image.Width, image.Height);
                    using (var msResult = new MemoryStream(resultBytes))
                    {
                        var resultImage = Image.FromStream(msResult);
                        resultImage.Save(imageFile, System.Drawing.Imaging.ImageFormat.Jpeg);
                        msResult.Close();
                        msResult.Dispose();
                    }
                    ms.Close();
                    ms.Dispose();
                }
            }
        }

        /// <summary>
        /// compression is the JPEG quality, and size here is in bytes, not kilobytes. At quality 50
        /// or below the bytes are returned unchanged, which ends the recursion. At exactly 70, an
        /// image with a side over 3000 pixels is also returned unchanged.
        /// </summary>
        public static byte[] CompressImage(byte[] imageBytes, int compression, int size, int width, int height)
        {
            //判断宽高是否大于3000像素
            if (compression > 50 && (compression != 70 || width <= 3000 && height <= 3000))
            {
                // Example: 4000×3000 at quality 60. The short side, 3000, exceeds 1400, so height
                // becomes 1400, width becomes 4000×1400/3000 = 1866 in integer math, and quality
                // is set to 60. An image whose short side is already 1400 or less keeps its size.
                if (compression <= 90 && (width > 3000 || height > 3000))
                {
                    //最短边长压缩到1400以内
                    var shortSide = width > height ? height : width;
                    if (shortSide > 1400)
                    {
                        if (width > height)
                        {
                            height = 1400;
                            width = width * 1400 / shortSide;
                        }
                        else
                        {
                            width = 1400;
                            height = height * 1400 / shortSide;
                        }
                        compression = 60;
                    }
                }
                using (var ms = new MemoryStream(imageBytes))
                {
                    // The stream keeps its own reference to the array, so decoding still works
                    // after the parameter is cleared.
                    imageBytes = null;
                    using (var imgPhoto = new Bitmap(ms))
                    {
                        // The new bitmap has the target size, and drawing the photo into its full
                        // rectangle scales the photo to fit.
                        var bitmap = new Bitmap(width, height);
                        //dpi
                        if (!(compression >= 60 && width <= 3000 && height <= 3000))
                        {
                            // The output is tagged as 96 DPI only when quality is under 60 or a
                            // side is still above 3000.
                            bitmap.SetResolution(96f, 96f);
                        }
                        using (var graphics = Graphics.FromImage(bitmap))
                        {
                            var rectangle = new Rectangle(0, 0, width, height);
                            graphics.Clear(Color.WhiteSmoke);
                            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            graphics.DrawImage(imgPhoto, rectangle);
                            graphics.Dispose();

                            var encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
                            encoderParameters.Param[0] =
                                new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)compression);

                            // GetEncoderInfo looks the codec up by format GUID and throws
                            // ArgumentException if nothing matches.
                            var imageCodecInfo = GetEncoderInfo(System.Drawing.Imaging.ImageFormat.Jpeg);
                            using (var msCompress = new MemoryStream())
                            {
                                bitmap.Save(msCompress, imageCodecInfo, encoderParameters);
                                var compressBytes = new byte[msCompress.Length];
                                msCompress.Position = 0;
                                msCompress.Read(compressBytes, 0, compressBytes.Length);
                                msCompress.Close();
                                msCompress.Dispose();
                                // Returns once the result is under the byte limit. Otherwise the
                                // resized bytes recurse at quality minus 5. Starting from 60,
                                // passes run at 60 and 55, and the call at 50 returns the 55
                                // result as it is, even if it is still over size.
                                if (compressBytes.Length < size)
                                {
                                    return compressBytes;
                                }
                                return CompressImage(compressBytes, compression - 5, size, width, height);
                            }
                        }
                    }
                }
            }
            return imageBytes;
        }

		/// <summary>
		/// 通过图片类型获取图片编码参数类型
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat format)
        {
            // Returns the first codec whose FormatID equals the format's GUID.
            System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
            foreach (var encoder in encoders)
            {
                if (encoder.FormatID == format.Guid)
                {
                    return encoder;
                }
            }
            throw new ArgumentException("No encoder matched!", "format");
        }

        /// <summary>
        /// 报价文件的标识
        /// </summary>
        public const string PRICE_ID = "PRICE_ID";
    }
}
