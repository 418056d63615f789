/*
 * General helpers. Utils wraps one-shot HTTP calls, each with its own HttpClient, that return the
 * response body as a string and let failures propagate. It also numbers paragraphs, saves and
 * loads text files, passes codes through unchanged and loads an assembly from a file.
 * ZipFileHandle extracts archives to a folder. Its two password-taking methods stream entries
 * through SharpZipLib, refuse any entry whose resolved path leaves the target folder, and report
 * failure as false. The two-argument UnZip uses the framework's ZipFile and lets exceptions
 * escape.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace Common
{
    public class Utils
    {
        /// <summary>
        /// Posts postDataStr as a UTF-8 JSON body. When Token is non-empty it is sent in a header
        /// named by tokenGroup, "authorization" by default, so any scheme prefix must already be
        /// part of Token.
        /// </summary>
        public static async Task<string> HttpPost(string Url, string postDataStr, string Token = "", string tokenGroup = "authorization")
        {
            string result = "";
            try
            {
                // Headers are set on this call's own client, so they apply only to this request.
                // The default HttpClient timeout of 100 seconds applies.
                using (HttpClient client = new HttpClient())
                {
                    // 添加头部信息
                    if (!string.IsNullOrEmpty(Token))
                        client.DefaultRequestHeaders.Add(tokenGroup, Token);

                    // 添加请求体信息
                    HttpContent content = new StringContent(postDataStr, Encoding.UTF8, "application/json");
                    // 发送POST请求
                    HttpResponseMessage response = await client.PostAsync(Url, content);

                    // 确保响应成功
                    response.EnsureSuccessStatusCode();
                    // 读取响应内容
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                // A non-2xx status makes EnsureSuccessStatusCode throw HttpRequestException. That
                // exception, and any network or timeout failure, is logged with its stack and then
                // rethrown unchanged.
                LogHelper.WriteLog("请求服务错误", ex);
                throw;

            }
            return result;
        }

        /// <summary>
        /// Sends formData as multipart/form-data, one text part per entry, named by its key.
        /// Failures are rethrown without logging, unlike the JSON overload, and a null formData
        /// throws when the loop starts.
        /// </summary>
        public static async Task<string> HttpPost(string Url, Dictionary<string, string> formData, string Token = "", string tokenGroup = "authorization")
        {
            string result = "";
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // 添加头部信息
                    if (!string.IsNullOrEmpty(Token))
                        client.DefaultRequestHeaders.Add(tokenGroup, Token);

                    // 添加请求体信息
                    var content = new MultipartFormDataContent();
                    foreach (var pair in formData)
                    {
                        // Each value becomes a UTF-8 text part. Duplicate keys cannot occur
                        // because the source is a dictionary.
                        content.Add(new StringContent(pair.Value), pair.Key);
                    }
                    // 发送POST请求
                    HttpResponseMessage response = await client.PostAsync(Url, content);

                    // 确保响应成功
                    response.EnsureSuccessStatusCode();
                    // 读取响应内容
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return result;
        }


        /// <summary>
        /// 发送GET请求
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="Token"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static async Task<string> HttpGet(string Url, string Token = "")
        {
            string result = "";
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // GET requests allow 300000 ms, i.e. five minutes, instead of the default 100
                    // seconds. The token header name is fixed as "token" here.
                    client.Timeout = TimeSpan.FromMilliseconds(300000);
                    // 添加头部信息
                    if (!string.IsNullOrEmpty(Token))
                        client.DefaultRequestHeaders.Add("token", Token);
                    // 发送GET请求
                    HttpResponseMessage response = await client.GetAsync(Url);

                    // 确保响应成功
                    response.EnsureSuccessStatusCode();
                    // 读取响应内容
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return result;
        }

        public static string AccordanceHandle(string accordance)
        {
            // Splits on blank lines (CRLF twice), trims each piece and prefixes its 1-based
            // number. Empty pieces are dropped before numbering, so there are no gaps. Example: "
            // a \r\n\r\n\r\n\r\nb" gives "1.a\r\n\r\n2.b". A piece made only of spaces is kept and
            // becomes a bare "2.". Text separated only by \n\n is not split, and a null input
            // throws.
            var result = accordance.Split(new[] { "\r\n\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (i + 1).ToString() + "." + result[i].Trim();
            }
            return string.Join("\r\n\r\n", result);
        }

        public static bool SaveToFile(string filename, string content)
        {
            try
            {
                // Any existing file is deleted first, then the content is written as UTF-8 with a
                // byte-order mark. Any failure, such as a missing folder or denied access, returns
                // false with no detail.
                if (System.IO.File.Exists(filename)) //如果文件存在就先删除文件再创建文件
                    System.IO.File.Delete(filename);
                System.IO.File.WriteAllText(filename, content, Encoding.UTF8);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 读取文件内容
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string LoadFile(string filename)
        {
            try
            {
                // Returns the whole text, with the encoding detected from a byte-order mark and
                // UTF-8 otherwise. Any failure returns an empty string, so to the caller a missing
                // file looks the same as an empty one.
                return System.IO.File.ReadAllText(filename);

            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 翻译code
        /// </summary>
        /// <param name="code"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string TranslateCode(string code, string type)
        {
            // Every case and the default return code unchanged, so the result always equals the
            // input, null included.
            switch (code)
            {
                //CT0102001802	是否耕地占补后认定	
                case "CT0102001802":
                    return code;
                //CT0102001804	多规合一完成情形	
                case "CT0102001804":
                    return code;
                //CT0102002401	是否与交办单位沟通无误	
                case "CT0102002401":
                    return code;
                //CZ01020058	是否收到报送文件（1：是，0：否）	
                case "CZ01020058":
                    return code;
                //CZ01010174	是否属于有偿编制	
                case "CZ01010174":
                    return code;
                case "是否联合体":
                    return code;
                //CZ01010175	联合编制类型	
                case "CZ01010175":
                    return code;
                //CZ01020021	修编成果数据类型	
                case "CZ01020021":
                    return code;
                //CT01010038	材料文件类型	
                case "CT01010038":
                    return code;
                //CT01030041	保密类型	
                case "CT01030041":
                    return code;
                //CZ01000087	自然资源主管部门	
                case "CZ01000087":
                    return code;
                //CZ01020056	联合编制单位	
                case "CZ01020056":
                    return code;
                //CZ01020057	有偿编制情形
                case "CZ01020057":
                    return code;
                //CZ01020159	中标结果
                case "CZ01020159":
                    return code;
                //CT0102002414	是否办结
                case "CT0102002414":
                    return code;
                //CZ01020194	是否归还文件
                case "CZ01020194":
                    return code;
                //CZ01020029	项目编号
                case "CZ01020029":
                    return code;
                //CT01010040	是否结算
                case "CT01010040":
                    return code;
                //CZ01020026	项目来源类型
                case "CZ01020026":
                    return code;
                //CZ01020027	项目申报人类型
                case "CZ01020027":
                    return code;
                //CZ0102014504	是否迁目标年
                case "CZ0102014504":
                    return code;
                //CZ0102014505	目标年用地规模
                case "CZ0102014505":
                    return code;
                //CT0102002408	修改方式
                case "CT0102002408":
                    return code;
                //CT0102002407	确定是否涉及农转用、土地征收和规划条件核发
                case "CT0102002407":
                    return code;
                //CT0102002413	是否办结
                case "CT0102002413":
                    return code;
                //CZ01020193	编号
                case "CZ01020193":
                    return code;
                //CZ01020052	审核归档材料
                case "CZ01020052":
                    return code;
                //CZ01020142	年度变更时段
                case "CZ01020142":
                    return code;
                //CP270028	案件状态详情搜索
                case "CP270028":
                    return code;
                default:
                    return code;
            }
        }

        public static Assembly LoadPlugin(string relativePath)
        {
            // A relative path is resolved against the process's current directory.
            string pluginLocation = System.IO.Path.GetFullPath(relativePath);


            Console.WriteLine($"正在从 {pluginLocation} 加载程序集");
            // Each call loads a new Assembly instance from the file's bytes.
            // Loading from a stream rather than a path keeps the file from staying locked after
            // the load.
            using (FileStream fs = new FileStream(pluginLocation, FileMode.Open, FileAccess.Read))
            {
                // The whole file is copied into memory first, so a missing or unreadable file
                // throws before Assembly.Load is reached.
                MemoryStream ms = new MemoryStream();
                fs.CopyTo(ms);
                return Assembly.Load(ms.ToArray());
            }
        }
    }
    public static class ZipFileHandle
    {
        /// <summary>
        /// Checks that path resolves to a location under folder. GetFullPath collapses .. segments
        /// before the comparison. The separator added to the base stops a sibling such as C:\out2
        /// from matching C:\out. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string basePath = Path.GetFullPath(folder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 深度解压Zip文件
        /// 有的存在文件头信息可以先读取到zip文件后解析
        /// </summary>
        /// <param name="fileToUnZip">要解压的Zip文件全路径</param>
        /// <param name="zipedFolder">解压后的文件存放路径</param>
        /// <param name="password">解压密码</param>
        public static bool SDUnZip(string fileToUnZip, string zipedFolder, string password)
        {
            bool result = true;
            FileStream fs = null;
            ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = null;
            ICSharpCode.SharpZipLib.Zip.ZipEntry ent = null;
            // The archive must already exist, otherwise the result is false. The target folder is
            // created when missing.
            if (!System.IO.File.Exists(fileToUnZip))
                return false;

            if (!System.IO.Directory.Exists(zipedFolder))
                System.IO.Directory.CreateDirectory(zipedFolder);

            try
            {
                FileStream fileStreamIn = System.IO.File.OpenRead(fileToUnZip);
                byte[] buffer = new byte[4];
                // Four bytes at offset 10 are read as text and parsed with
                // ConvertType.ToInt(string), which gives 0 for anything non-numeric. A value of 10
                // or more starts the zip reader at byte 51724, anything else at byte 524. The
                // bytes before that point are never read as zip data.
                fileStreamIn.Position = 10;
                fileStreamIn.Read(buffer, 0, buffer.Length);
                if (ConvertType.ToInt(Encoding.Default.GetString(buffer)) >= 10)
                {
                    fileStreamIn.Position = 51724;
                }
                else
                {
                    fileStreamIn.Position = 524;
                }

                // ZipInputStream reads from the stream's current position, so the seek above must
                // happen before this.
                zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fileStreamIn);
                if (!(string.IsNullOrEmpty(password)))
                    zipStream.Password = password;

                while ((ent = zipStream.GetNextEntry()) != null)
                {
                    // Entries are read in archive order, and entries with an empty name are
                    // skipped.
                    if (!string.IsNullOrEmpty(ent.Name))
                    {
                        string fileName = System.IO.Path.Combine(zipedFolder, ent.Name);
                        // Forward slashes become backslashes, so directory entries end in a
                        // backslash for the test below. The containment check runs before anything
                        // is created, and a failing entry throws into the catch, ending extraction
                        // with false.
                        fileName = fileName.Replace('/', '\\');
                        if (!IsInsideFolder(zipedFolder, fileName))
                            throw new IOException("压缩包条目路径超出解压目录: " + ent.Name);

                        if (fileName.EndsWith("\\"))
                        {
                            System.IO.Directory.CreateDirectory(fileName);
                        }
                        else
                        {
                            // File.Create does not make parent folders. A file whose directory
                            // entry has not come earlier makes it throw, and the whole extraction
                            // returns false.
                            fs = System.IO.File.Create(fileName);
                            int size = 2048;
                            byte[] data = new byte[2048];

                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, not at the end
                                // of the archive. That ends this loop and lets GetNextEntry move
                                // to the next entry.
                                size = zipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    fs.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            fs.Close();
                        }
                    }
                }

            }
            catch
            {
                // Any exception, including a wrong password or an entry path outside the folder,
                // gives false. Files written before the failure stay on disk.
                result = false;
            }
            finally
            {
                // fs may already be closed by the copy loop; closing it again has no effect.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream.Dispose();
                }
                if (ent != null)
                {
                    ent = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }

        /// <summary>
        /// 解压Zip文件
        /// 有的存在文件头信息可以先读取到zip文件后解析
        /// </summary>
        /// <param name="fileToUnZip">要解压的Zip文件全路径</param>
        /// <param name="zipedFolder">解压后的文件存放路径</param>
        /// <param name="password">解压密码</param>
        public static bool UnZip(string fileToUnZip, string zipedFolder, string password)
        {
            // Same extraction as SDUnZip, except the zip data is read from the first byte of the
            // file with nothing skipped.
            bool result = true;
            FileStream fileStreamIn = null;
            ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = null;
            ICSharpCode.SharpZipLib.Zip.ZipEntry ent = null;

            if (!System.IO.File.Exists(fileToUnZip))
                return false;

            if (!System.IO.Directory.Exists(zipedFolder))
                System.IO.Directory.CreateDirectory(zipedFolder);

            try
            {
                // The input FileStream is opened inline and handed to zipStream, which owns it, so
                // closing zipStream in the finally block also closes the file.
                zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(System.IO.File.OpenRead(fileToUnZip));
                if (!(string.IsNullOrEmpty(password)))
                    zipStream.Password = password;

                while ((ent = zipStream.GetNextEntry()) != null)
                {

                    if (!string.IsNullOrEmpty(ent.Name))
                    {
                        string fileName = System.IO.Path.Combine(zipedFolder, ent.Name);
                        fileName = fileName.Replace('/', '\\');
                        if (!IsInsideFolder(zipedFolder, fileName))
                            throw new IOException("压缩包条目路径超出解压目录: " + ent.Name);

                        if (fileName.EndsWith("\\"))
                        {
                            System.IO.Directory.CreateDirectory(fileName);
                        }
                        else
                        {
                            // Held in fileStreamIn so the finally block can close it if an
                            // exception leaves it open mid-write.
                            fileStreamIn = System.IO.File.Create(fileName);
                            int size = 2048;
                            byte[] data = new byte[size];

                            while (true)
                            {
                                size = zipStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    fileStreamIn.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            if (fileStreamIn != null)
                            {
                                // Flushed and closed before the next entry, so each file is
                                // complete on disk before another is opened.
                                fileStreamIn.Flush();
                                fileStreamIn.Close();
                                fileStreamIn.Dispose();
                            }
                        }
                    }
                }

            }
            catch
            {
                // Failures are reported only as false, with no exception detail.
                result = false;
            }
            finally
            {
                if (fileStreamIn != null)
                {
                    fileStreamIn.Close();
                    fileStreamIn.Dispose();
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream.Dispose();
                }
                if (ent != null)
                {
                    ent = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="fileToUnZip">解压文件</param>
        /// <param name="zipedFolder">解压存储路径文件夹</param>
        /// <returns></returns>
        public static bool UnZip(string fileToUnZip, string zipedFolder)
        {
            // Uses the framework extractor, which throws rather than returning false: for example,
            // if the archive is missing, a target file already exists, or an entry would land
            // outside the folder. True is returned only after every entry is written.
            if (!Directory.Exists(zipedFolder))
            {
                Directory.CreateDirectory(zipedFolder);
            }
            System.IO.Compression.ZipFile.ExtractToDirectory(fileToUnZip, zipedFolder);
            return true;
        }
    }
}
