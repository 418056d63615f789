/*
 * Packs folders or file lists into zip archives and unpacks them by starting a bundled 7za.exe as
 * a hidden child process, and uses the DotNetZip library (Ionic.Zip) to write and edit archive
 * comments and entry passwords. Each 7za call builds a command line, runs the process with the
 * archive's folder as working directory and waits for it to exit. After packing, the only check is
 * that the output file has a nonzero length. The folder-based overloads let 7za write a sibling
 * ".temp" file and copy it over the target afterwards, while the file-list overloads write the
 * target directly. QuoteArgument and VerifyZipFile are the shared helpers, and GetFileSize formats
 * a file length for display.
 */
using Ionic.Zip;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace FileVerification.Common
{
    /// <summary>
    /// Holds only static members. The 7za path is computed once from the application base directory
    /// and the operating system's bitness (not the process's), choosing the 7z64 or 7z32 subfolder,
    /// and each method checks that the file exists before starting it.
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// 7z
        /// </summary>
        static readonly string z7ZPath = AppDomain.CurrentDomain.BaseDirectory + (Environment.Is64BitOperatingSystem ? @"7z64\7za.exe" : @"7z32\7za.exe");

        /// <summary>
        /// 帮助文档
        /// 参数名区分大小写
        /// a : 增加新文件到存档中
        /// -p{密码} : 设置密码
        /// -mx{0,1,3,5,7,9} : 设置压缩等级
        /// </summary>
        /// <param name="filesPath">待压缩文件所在路径</param>
        /// <param name="zipFilePath">生成zip文件存放路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ZipFiles(string filesPath, string zipFilePath, bool isFilePassword = false, bool includeFolder = true)
        {

            // These three checks run before the try block, so their exceptions reach the caller
            // unwrapped and unlogged, unlike failures further down.
            if (!Directory.Exists(filesPath))
            {
                throw new Exception(string.Format(Constants.DirectoryDoesNotExist, filesPath));
            }

            if (!File.Exists(z7ZPath))
            {
                throw new Exception(string.Format(Constants.z7ZPathDoesNotExist, z7ZPath));
            }

            //Zip压缩用的7za.exe不支持长路径
            if (filesPath.Length > 255)
            {
                throw new Exception(Constants.LongPathLimit);
            }

            try
            {
                // The archive's folder is created if missing and also serves as 7za's working
                // directory; GetDirectoryName returns null for a root path and an empty string for
                // a bare file name, and both cases skip the creation.
                string workingDirectory = Path.GetDirectoryName(zipFilePath);
                // 7za writes to, for example, C:\out\a.zip.temp; zipFilePath itself is written
                // only by the copy after 7za has exited, and the temp file is deleted afterwards.
                string tempZip = zipFilePath + @".temp";
                if (!string.IsNullOrEmpty(workingDirectory) && !Directory.Exists(workingDirectory))
                    Directory.CreateDirectory(workingDirectory);
                // UseShellExecute false with a hidden, windowless start lets the working directory
                // and arguments go straight to 7za without a console appearing.
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = z7ZPath;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (workingDirectory != null)
                    processStartInfo.WorkingDirectory = workingDirectory;
                string strArg;
                if (isFilePassword)
                {
                    // -r is passed only when includeFolder is true. The password comes from
                    // Entities.Constants.FilePassword, not from a parameter. The folder's contents
                    // (<dir>\*), not the folder itself, go to the top of the archive.
                    strArg = $"a \"{tempZip}\" \"{Path.Combine(filesPath, "*")}\" -p{Entities.Constants.FilePassword} {(includeFolder ? "-r" : "")}";
                }
                else
                {
                    // Example with filesPath C:\data and includeFolder true: a "C:\out\a.zip.temp"
                    // "C:\data\*" -r.
                    strArg = $"a \"{tempZip}\" \"{Path.Combine(filesPath, "*")}\" {(includeFolder ? "-r" : "")}";
                }

                processStartInfo.Arguments = strArg;

                var process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                // WaitForExit has no timeout, so the calling thread blocks until 7za ends.
                process.WaitForExit();
                process.Close();

                // Copy then delete rather than a move; any failure here is logged and rethrown by
                // the catch below.
                FileHelper.FileCopy(tempZip, zipFilePath);
                File.Delete(tempZip);

                // The check reads nothing but the file length.
                if (!VerifyZipFile(zipFilePath))
                {
                    throw new Exception(Constants.ZipFileIsEmptyOrDoesNotExist);
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the empty-archive exception just above,
                // is logged and then wrapped, so callers see FailedToZipFile with the inner
                // exception's full text formatted into the message.
                LogHelper.WriteLog("ZipFiles，出错，" + ex);
                throw new Exception(string.Format(Constants.FailedToZipFile, ex));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool VerifyZipFile(string filePath)
        {
            // FileInfo.Length throws FileNotFoundException when the file is absent, so a missing
            // archive surfaces as an exception rather than a false result; only a zero-byte file
            // returns false.
            var fileInfo = new FileInfo(filePath);
            decimal length = fileInfo.Length;
            return length > 0;
        }

        /// <summary>
        /// Wraps one argument in double quotes using the Windows command-line parsing rules: a run
        /// of backslashes is kept as it is unless a quote follows it, in which case it is doubled
        /// and one more backslash escapes the quote, and a trailing run is doubled so it cannot
        /// escape the closing quote. Examples: C:\out\ becomes "C:\out\\", a"b becomes "a\"b", and
        /// null or empty becomes "".
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Backslashes are counted, not copied, until the next other character decides how
                // many to emit: with two pending and c being a quote, 2*2+1 = 5 are written.
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(c);
                backslashes = 0;
            }
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }


        /// <summary>
        /// 获取文件大小 
        /// </summary>
        /// <param name="sFileFullName">文件全名</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileSize(string sFileFullName)
        {
            // Divides by 1024 while the value is at least 1024 and a larger unit remains, so the
            // unit stops at the fourth entry: 1536 bytes gives 1.5 with the KB unit, and 5 TB
            // gives 5120 with the GB unit. A missing file throws FileNotFoundException here.
            var fileInfo = new FileInfo(sFileFullName);
            decimal length = fileInfo.Length;
            string[] strArray = { Constants.FileSize_B, Constants.FileSize_KB, Constants.FileSize_MB, Constants.FileSize_GB };
            int index = 0;
            while (length >= 1024 && index + 1 < strArray.Length)
            {
                index++;
                length /= 1024;
            }

            string str = string.Format(Constants.FileSize, length, strArray[index]);
            return str;
        }

        /// <summary>
        /// 帮助文档
        /// 参数名区分大小写
        /// a : 增加新文件到存档中
        /// -p{密码} : 设置密码
        /// -mx{0,1,3,5,7,9} : 设置压缩等级
        /// </summary>
        /// <param name="filesPath">待压缩文件所在路径</param>
        /// <param name="zipFilePath">生成zip文件存放路径</param>
        /// <param name="password">密码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ZipFiles(string[] filesPath, string zipFilePath, string password = "")
        {
            // Here the whole body, including the 7za existence check, is inside the try, so every
            // failure arrives wrapped in FailedToZipFile, and nothing is logged.
            try
            {
                if (!File.Exists(z7ZPath))
                {
                    throw new Exception(string.Format(Constants.z7ZPathDoesNotExist, z7ZPath));
                }

                // SetFileEditable runs on an existing archive before 7za's a command adds to that
                // archive in place.
                if (File.Exists(zipFilePath))
                {
                    FileHelper.SetFileEditable(zipFilePath);
                }

                var workingDirectory = Path.GetDirectoryName(zipFilePath);


                // The elements are joined with Constants.EmptyOneSpace and inserted without added
                // quotes. The 8191 limit applies to this joined text only, not to the archive path
                // or the password switch.
                string strFilesPath = string.Join(Constants.EmptyOneSpace, filesPath);

                if (strFilesPath.Length > 8191)
                {
                    throw new Exception(Constants.CommandLineLengthIsTooLong);
                }

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = z7ZPath;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (workingDirectory != null)
                    processStartInfo.WorkingDirectory = workingDirectory;
                string strArg;
                if (string.IsNullOrEmpty(password))
                {
                    strArg = $"a \"{zipFilePath}\" {strFilesPath}";
                }
                else
                {
                    // The password switch is quoted as a whole, so -p plus a password containing
                    // spaces or quotes reaches 7za as one argument.
                    strArg = $"a \"{zipFilePath}\" {strFilesPath} {QuoteArgument("-p" + password)}";
                }
                processStartInfo.Arguments = strArg;

                var process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForExit();
                process.Close();

                if (!VerifyZipFile(zipFilePath))
                {
                    throw new Exception(Constants.ZipFileIsEmptyOrDoesNotExist);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Constants.FailedToZipFile, ex));
            }
        }


        /// <summary>
        /// 7za x "zipFile" -o"dstPath";
        /// </summary>
        /// <param name="zipFile"></param>
        /// <param name="dstPath"></param>
        /// <param name="isClearDstDir"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UnZipFiles(string zipFile, string dstPath, bool isClearDstDir = false, string password = "")
        {
            // ClearDir runs before the existence check and creation, so with isClearDstDir true
            // the extraction goes into a freshly cleared folder.
            if (isClearDstDir)
            {
                FileHelper.ClearDir(dstPath);
            }

            if (!Directory.Exists(dstPath))
            {
                Directory.CreateDirectory(dstPath);
            }

            // Unlike the checks in the string[] packing overloads, this check and the folder work
            // above sit outside the try, so their exceptions are not wrapped.
            if (!File.Exists(z7ZPath))
            {
                throw new Exception(string.Format(Constants.z7ZPathDoesNotExist, z7ZPath));
            }

            // 7za runs in the archive's folder, so it resolves a relative -o target against that
            // folder.
            var workingDirectory = Path.GetDirectoryName(zipFile);
            var result = false;
            try
            {
                // The target folder is quoted as the password is, so a closing backslash (a
                // project's BaseDir) does not escape the quote.
                string strArg =
                    $"x \"{zipFile}\" {QuoteArgument("-o" + dstPath)} {QuoteArgument("-p" + (string.IsNullOrEmpty(password) ? Entities.Constants.FilePassword : password))}";
                // The arguments above always include -p: an empty password falls back to
                // Entities.Constants.FilePassword, the same value the first ZipFiles overload
                // uses.
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = z7ZPath;
                processStartInfo.Arguments = strArg;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (workingDirectory != null)
                    processStartInfo.WorkingDirectory = workingDirectory;

                var process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForExit();
                if (process.HasExited)
                {
                    result = true;
                }

                process.Close();
            }
            catch (Exception ex)
            {
                // Failures while starting or waiting are wrapped with the same FailedToZipFile
                // text that the packing methods use.
                throw new Exception(string.Format(Constants.FailedToZipFile, ex));
            }

            return result;
        }


        /// <summary>
        /// 帮助文档
        /// 参数名区分大小写
        /// a : 增加新文件到存档中
        /// -p{密码} : 设置密码
        /// -mx{0,1,3,5,7,9} : 设置压缩等级
        /// -r \folder\*.txt : 打包文件
        /// </summary>
        /// <param name="filesPath">待压缩文件所在路径</param>
        /// <param name="zipFilePath">生成zip文件存放路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ZipFiles(string filesPath, string zipFilePath, string comment, string password = "", string[] includeFolders = null)
        {

            if (!Directory.Exists(filesPath))
            {
                throw new Exception(string.Format(Constants.DirectoryDoesNotExist, filesPath));
            }

            if (!File.Exists(z7ZPath))
            {
                throw new Exception(string.Format(Constants.z7ZPathDoesNotExist, z7ZPath));
            }

            //Zip压缩用的7za.exe不支持长路径
            if (filesPath.Length > 255)
            {
                throw new Exception(Constants.LongPathLimit);
            }

            try
            {
                // zipFilePath is made editable here but replaced only later, by the copy from the
                // temp file.
                if (File.Exists(zipFilePath))
                {
                    FileHelper.SetFileEditable(zipFilePath);
                }

                string workingDirectory = Path.GetDirectoryName(zipFilePath);
                string tempZip = zipFilePath + @".temp";
                if (!string.IsNullOrEmpty(workingDirectory) && !Directory.Exists(workingDirectory))
                    Directory.CreateDirectory(workingDirectory);

                // DotNetZip first writes an archive with no entries but with the comment to the
                // temp path, so 7za's a command then adds the files into that existing archive
                // instead of creating a new one. Encoding.Default is the encoding DotNetZip
                // applies to text such as the comment.
                using (var zip = new ZipFile(Encoding.Default))
                {
                    zip.Comment = comment;
                    zip.Save(tempZip);
                }

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = z7ZPath;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (workingDirectory != null)
                    processStartInfo.WorkingDirectory = workingDirectory;

                // Builds one "-r" followed by a quoted wildcard for each name: filesPath C:\p with
                // {"a","b"} gives -r "C:\p\a\*" -r "C:\p\b\*". A null or empty array leaves it
                // empty, and only the quoted filesPath is passed.
                string strInclude = string.Empty;
                if (includeFolders != null)
                {
                    if (includeFolders.Length > 0)
                    {
                        foreach (var includeFolder in includeFolders)
                        {
                            strInclude += " -r " + QuoteArgument($@"{filesPath}\{includeFolder}\*");
                        }
                    }
                }

                string strArg;
                if (!string.IsNullOrEmpty(password))
                {
                    // Unlike the first overload, the source is the folder itself, not <dir>\*, and
                    // the password goes through QuoteArgument.
                    strArg = $"a \"{tempZip}\" \"{filesPath}\" {QuoteArgument("-p" + password)}{strInclude}";
                }
                else
                {
                    strArg = $"a \"{tempZip}\" \"{filesPath}\" {strInclude}";
                }

                processStartInfo.Arguments = strArg;

                var process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForExit();
                process.Close();

                // This is the same copy-then-delete step as the first overload, so the commented
                // archive replaces zipFilePath only after 7za has finished.
                FileHelper.FileCopy(tempZip, zipFilePath);
                File.Delete(tempZip);

                if (!VerifyZipFile(zipFilePath))
                {
                    throw new Exception(Constants.ZipFileIsEmptyOrDoesNotExist);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ZipFiles，出错，" + ex);
                throw new Exception(string.Format(Constants.FailedToZipFile, ex));
            }
        }


        /// <summary>
        /// 帮助文档
        /// 参数名区分大小写
        /// a : 增加新文件到存档中
        /// -p{密码} : 设置密码
        /// -mx{0,1,3,5,7,9} : 设置压缩等级
        /// </summary>
        /// <param name="filesPath">待压缩文件所在路径</param>
        /// <param name="zipFilePath">生成zip文件存放路径</param>
        /// <param name="password">密码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ZipFiles(string[] filesPath, string zipFilePath, string comment, string password = "")
        {
            // Combines the file-list packing of the other string[] overload with the comment step,
            // but saves the commented empty archive straight to zipFilePath, so 7za adds into the
            // target itself and no temp file is involved.
            try
            {
                if (!File.Exists(z7ZPath))
                {
                    throw new Exception(string.Format(Constants.z7ZPathDoesNotExist, z7ZPath));
                }

                if (File.Exists(zipFilePath))
                {
                    FileHelper.SetFileEditable(zipFilePath);
                }

                var workingDirectory = Path.GetDirectoryName(zipFilePath);


                // The same joining and 8191 limit as the other string[] overload apply, and both
                // run before anything is written to zipFilePath.
                string strFilesPath = string.Join(Constants.EmptyOneSpace, filesPath);

                if (strFilesPath.Length > 8191)
                {
                    throw new Exception(Constants.CommandLineLengthIsTooLong);
                }

                using (var zip = new ZipFile(Encoding.Default))
                {
                    zip.Comment = comment;
                    zip.Save(zipFilePath);
                }

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = z7ZPath;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (workingDirectory != null)
                    processStartInfo.WorkingDirectory = workingDirectory;
                if (!string.IsNullOrEmpty(password))
                {
                    // The source list is placed unquoted, as built above, while the password
                    // switch is quoted as a single argument.
                    processStartInfo.Arguments = $"a \"{zipFilePath}\" {strFilesPath} {QuoteArgument("-p" + password)}";
                }
                else
                {
                    processStartInfo.Arguments = $"a \"{zipFilePath}\" {strFilesPath}";
                }

                var process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForExit();
                process.Close();

                if (!VerifyZipFile(zipFilePath))
                {
                    throw new Exception(Constants.ZipFileIsEmptyOrDoesNotExist);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Constants.FailedToZipFile, ex));
            }
        }

        /// <summary>
        /// 设置压缩包注释信息 和密码 saveFilePathpa
        /// 帮助文档
        /// </summary>
        /// <param name="zipFilePath"></param>
        /// <param name="comment"></param>
        /// <param name="password"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetZipComment(string zipFilePath, string comment, string password = "", string saveFilePath = "")
        {
            // Opens an existing archive, replaces its comment and, when a password is given,
            // assigns it to every entry. The archive is written back over zipFilePath unless
            // saveFilePath names another file.
            using (var zip = new ZipFile(zipFilePath, Encoding.Default))
            {
                zip.Comment = comment;
                // ToArray takes a snapshot of the entries before the loop, and the password test
                // runs once per entry, so an empty password leaves every entry untouched.
                foreach (var e in zip.Entries.ToArray())
                {
                    if (!string.IsNullOrEmpty(password))
                    {
                        e.Password = password;
                    }
                }
                if(string.IsNullOrEmpty(saveFilePath))
                    zip.Save(zipFilePath);
                else
                    zip.Save(saveFilePath);
            }
        }
    }
}
