/*
 * Wraps outbound HTTP calls and a connectivity check. PostData sends a UTF-8 form-encoded body and
 * returns the raw reply text. GetJsonWithPostData and UploadFileUsingHttpClient turn replies into
 * an ApiJsonResult. Every call blocks the calling thread until the reply arrives, and network or
 * HTTP status errors surface as exceptions rather than as a failed ApiJsonResult. The class also
 * exposes a download folder and a business-table path relative to the program directory.
 */
using System.Net;
using System.IO;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FileVerification.Common
{
    public class HttpHelper
    {
        /// <summary>
        /// The native call returns false when the machine has no connection; IsNetConnected keeps
        /// only that boolean and discards the out flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int description, int ReservedValue);

        /// <summary>
        /// 判断本机是否已经连接到互联网
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNetConnected()
        {
            int I;
            return InternetGetConnectedState(out I, 0);
        }

        /// <summary>
        ///  向远程提交数据
        /// </summary>
        /// <param name="uri">远程网址</param>
        /// <param name="data">需要提交的数据 数据格式如：key1=value1&key2=value2</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostData(string uri, string data)
        {
            //创建Web请求对象 
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

            // The caller must already form-encode the body (key1=value1&key2=value2), because
            // nothing here escapes it. The timeout is fixed at 1,000,000 ms, roughly 16.7 minutes.
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            //设置超时时间
            request.Timeout = 1000000;
            //控制请求流 
            using (Stream requestStream = request.GetRequestStream())
            {
                // A null data throws here, after the request stream has already been opened.
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                requestStream.Write(buffer, 0, buffer.Length);
            }

            //Web响应  
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            //响应到内容  
            using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
            {
                // A non-2xx status makes GetResponse throw WebException, so only successful
                // replies reach this read.
                string result = streamReader.ReadToEnd();

                streamReader.Close();
                responseStream.Close();
                return result;
            }
        }

        /// <summary>
        /// 向远程提交数据
        /// </summary>
        /// <param name="uri">远程网址</param>
        /// <param name="data">需要提交的数据 数据格式如：key1=value1&key2=value2</param>
        /// <param name="timeout">超时设置毫秒</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostData(string uri, string data, int timeout)
        {
            //创建Web请求对象 
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

            // Behaves like the two-argument overload, except that the caller supplies the timeout
            // in milliseconds.
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            //设置超时时间
            request.Timeout = timeout;
            //控制请求流 
            using (Stream requestStream = request.GetRequestStream())
            {
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                requestStream.Write(buffer, 0, buffer.Length);
            }

            //Web响应  
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            //响应到内容  
            using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
            {
                string result = streamReader.ReadToEnd();

                streamReader.Close();
                responseStream.Close();
                return result;
            }
        }

        /// <summary>
        /// 发送数据后,返回json数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ApiJsonResult GetJsonWithPostData(string url, string data)
        {
            // Inherits the long fixed timeout of PostData. Properties missing from the reply keep
            // their defaults, so a reply without a Success field still reads as Success = true.
            var result = PostData(url, data);
            var json = JsonConvert.DeserializeObject<ApiJsonResult>(result);
            return json;
        }


        /// <summary>
        /// 发送数据后,返回json数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ApiJsonResult UploadFileUsingHttpClient(string url, string filePath, string data)
        {
            // 使用 HttpClient 发送 POST 请求
            using (HttpClient client = new HttpClient())
            {
                // A new HttpClient is created and disposed for each upload.
                using (MultipartFormDataContent content = new MultipartFormDataContent())
                {
                    // The whole file is read into memory before sending, and a missing file throws
                    // before any request is made.
                    var fileContent = new ByteArrayContent(File.ReadAllBytes(filePath));
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    // The server sees one part in the form field "files", named without its
                    // directory: C:\a\report.pdf is sent as report.pdf.
                    content.Add(fileContent, "files", Path.GetFileName(filePath));

                    // 发送 POST 请求
                    HttpResponseMessage response = client.PostAsync(url, content).Result;

                    // 确保请求成功
                    response.EnsureSuccessStatusCode();

                    // .Result blocks until the body is read. A non-success status has already
                    // thrown in EnsureSuccessStatusCode, so only 2xx bodies are parsed.
                    string result = response.Content.ReadAsStringAsync().Result;

                    var json = JsonConvert.DeserializeObject<ApiJsonResult>(result);
                    return json;
                }
            }
        }

        /// <summary>
        /// 下载的业务文件存放目录（相对程序目录）与业务表文件路径
        /// </summary>
        public const string Folder = "Download\\";
        /// <summary>
        /// Rebuilt on each read by plain string concatenation, so the result depends on
        /// BaseDirectory ending with a directory separator.
        /// </summary>
        public static string BusinessDocPath => System.AppDomain.CurrentDomain.BaseDirectory + "Files\\业务表.xml";
    }
}
