/*
 * Wraps System.IO.Compression in three static helpers: one extracts an archive to a folder, one
 * zips a single file and one zips a whole directory. Both zipping methods follow the same steps:
 * check that the source exists, delete any archive already at the target path, then build the
 * archive. Any failure while building is rethrown as a plain Exception whose message carries the
 * original exception's text.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace CompressDirectoryToGARNOREN
{
    public class ZipFileHelper
    {
        /// <summary>
        /// 解压Zip文件
        /// </summary>
        /// <param name="zipFile">要解压的文件名</param>
        /// <param name="dstPath">解压到的路径</param>
        ///<returns>成功返回true，失败返回false</returns>
        public static bool UnZipFiles(string zipFile, string dstPath)
        {
            // A missing archive raises a general Exception rather than FileNotFoundException. The
            // method never returns false, because any failure during extraction also propagates as
            // an exception.
            if (!File.Exists(zipFile))
            {
                throw new Exception(string.Format("Cannot find file '{0}'", zipFile));
            }
            ZipFile.ExtractToDirectory(zipFile, dstPath);
            return true;
        }

        /// <summary>
        /// 把一个文件压缩到zip文件中（已存在的zip文件会先被删除）
        /// </summary>
        /// <param name="sourceFileName">要进行压缩的源文件</param>
        /// <param name="zipFilePath">压缩后的zip文件</param>
        /// <param name="entryName">压缩包中条目的名称，如果不提供，entryName默认为文件名</param>
        public static void DoZipFile(string sourceFileName, string zipFilePath, string entryName)
        {
            if (!File.Exists(sourceFileName))
            {
                throw new Exception(string.Format("Cannot find file '{0}'", sourceFileName));
            }

            // Deleting first makes Update mode create a fresh archive, so the result holds only
            // this one entry instead of adding to old contents.
            if (File.Exists(zipFilePath))
                File.Delete(zipFilePath);

            //没传entryName的话就使用文件名
            if (string.IsNullOrEmpty(entryName))
            {
                // For example, "C:\in\a.txt" gives the entry name "a.txt", placed at the archive
                // root.
                entryName = Path.GetFileName(sourceFileName);
            }

            try
            {
                using (ZipArchive zip = ZipFile.Open(zipFilePath, ZipArchiveMode.Update))
                {
                    zip.CreateEntryFromFile(sourceFileName, entryName);
                }
            }
            catch (Exception e)
            {
                // The original exception is only embedded in the message text, not kept as
                // InnerException, so callers cannot catch its specific type.
                throw new Exception(string.Format("Exception during processing {0}", e));
            }
        }

        /// <summary>
        /// 对源目录进行压缩，注意：压缩后的文件名不能与目标文件名一样(类似于WinRar))
        /// </summary>
        /// <param name="sourceDirectoryName">源目录</param>
        /// <param name="destinationArchiveFileName">压缩后的文件名</param>
        /// <param name="compressionLevel">压缩方式(Fastest:压缩速度最快,Optimal:压缩程度最大,NoCompression:不压缩)</param>
        /// <param name="includeBaseDirectory">压缩文件是否包装父目录（类似于winrar选中目录，添加到压缩文件，所选择的目录是父目录，否则就是文件夹下面的文件嘛）</param>
        public static void DoZipFiles(string sourceDirectoryName, string destinationArchiveFileName, CompressionLevel compressionLevel = CompressionLevel.Optimal, bool includeBaseDirectory = true)
        {
            if (!Directory.Exists(sourceDirectoryName))
            {
                throw new Exception(string.Format("Cannot find directory '{0}'", sourceDirectoryName));
            }

            // CreateFromDirectory fails if the destination file already exists, so any earlier
            // archive at that path is removed and replaced.
            if (File.Exists(destinationArchiveFileName))
                File.Delete(destinationArchiveFileName);
            try
            {
                //CreateFromDirectory:从指定的目录创建一个 ZIP 压缩文件
                ZipFile.CreateFromDirectory(sourceDirectoryName, destinationArchiveFileName, compressionLevel, includeBaseDirectory);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Exception during processing {0}", ex));
            }
        }
    }
}
