/*
 * Talks to a token-protected file service over HTTP. GetApiToken posts client credentials as a
 * form to the gateway configured under AppConfig and returns the token from the RootAppToken
 * reply. PostFileToServer and DownloadFileByRelativePath each fetch a fresh token before every
 * request and send it in an AppAuthorization header. Their addresses are built from
 * RENLAVIKConsole:FileDataApiAdress. Most failures become a result code or an error string rather
 * than an exception. The classes at the end are the JSON shapes of the requests and replies.
 */
using System.Data;
using System.Net;
using System.Text;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using RestSharp;

namespace Common
{
    public class FileUpload
    {
        IConfiguration _config;
        private string _appcode = "0001";
        public FileUpload()
        {
            _config = ConfigurationHelper.Configuration;

            // The initial "0001" is always replaced here, either with the configured
            // AppConfig:AppCode or with an empty string when the key is missing.
            _appcode = _config["AppConfig:AppCode"] ?? "";
        }

        #region API接口

        /// <summary>
        /// 获取API访问TOKEN
        /// 请求使用时必须指明身份
        /// </summary>
        /// <returns></returns>
        public string GetApiToken(ref string error)
        {
            // The configured gateway address is joined to the path by plain concatenation, with no
            // separator handling.
            string apiurl = _config["AppConfig:GatewayAddress"] + "/auth/oauth/postAccessToken";
            string appcode = _config["AppConfig:AppAccount"] ?? "";
            string appkey = _config["AppConfig:AppPassword"] ?? "";
            var resultstr = "";
            using (WebClient webClient = new WebClient())
            {
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                webClient.Headers.Add("Accept", "application/json, text/javascript, */*; q=0.01");
                byte[] responseData;
                string postData = "client_id=" + appcode + "&client_secret=" + appkey + "&grant_type=client_credentials";
                //准备请求数据 
                byte[] postBytes = Encoding.UTF8.GetBytes(postData);
                // UploadData blocks until the reply arrives. A non-success HTTP status or a
                // network failure throws a WebException out of this method instead of filling
                // error.
                responseData = webClient.UploadData(apiurl, "POST", postBytes);
                resultstr = Encoding.UTF8.GetString(responseData);
            }
            RootAppToken rootres = JsonConvert.DeserializeObject<RootAppToken>(resultstr);
            // success is a string and must equal "true" exactly. On any other value the service
            // message goes into error and an empty token is returned. On success, error is left as
            // the caller passed it.
            if (rootres?.success != "true") { error = rootres?.message ?? ""; return string.Empty; }
            return rootres.data.token;
        }

        /// <summary>
        /// 上传文件到EIP文件服务器
        /// </summary>
        /// <param name="fileBytes">文件流</param>
        /// <param name="uploadFile">文件请求</param>
        /// <returns></returns>
        public ResultData<FileParamModel> PostFileToServer(byte[] fileBytes, UploadFile uploadFile, out string error)
        {
            ResultData<FileParamModel> result = new ResultData<FileParamModel>();
            error = "";
            try
            {
                // A reported token error gives code 302 with the service message. An exception
                // thrown during the token request is caught below and gives code 500.
                var token = GetApiToken(ref error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.code = 302;
                    result.message = error;
                    return result;
                }
                // The upload address is the configured base plus "UploadFile" with nothing between
                // them, so the base must end with its own separator.
                RestClient restClient = new RestClient(_config["RENLAVIKConsole:FileDataApiAdress"] + "UploadFile");
                RestRequest restRequest = new RestRequest("", Method.Post);
                restRequest.AddHeader("AppAuthorization", token);
                // The bytes go as a single file part with an empty field name and the fixed file
                // name "FileName". The upload metadata travels as JSON text in the FromData field.
                restRequest.AddFile("", fileBytes, "FileName");
                restRequest.AddParameter("FromData", JsonConvert.SerializeObject(uploadFile));

                RestResponse restResponse = restClient.Execute(restRequest);
                Console.WriteLine(restResponse.Content);
                // When the response is not JSON, this throws and becomes a code-500 result. An empty
                // or null body also becomes a code-500 result.
                result = JsonConvert.DeserializeObject<ResultData<FileParamModel>>(restResponse.Content ?? "") ?? throw new Exception("响应内容为空");
            }
            catch (Exception ex)
            {
                // Every exception, including a failed token request, ends as code 500. The
                // message, the inner exception text and the stack trace are joined into message.
                result.code = 500;
                result.message = "系统异常: " + ex.Message + ex.InnerException?.ToString() + ex.StackTrace;
            }
            return result;
        }

        /// <summary>
        /// 通过相对路径获取文件字节数组
        /// </summary>
        /// <param name="model"></param>
        /// <returns>服务中找不到该文件时返回空数组</returns>
        public byte[] DownloadFileByRelativePath(FileParamModel model, out string error)
        {
            // The base address is joined to "DownloadFile" the same way as for uploads, so it must
            // end with a separator.
            string apiUrl = _config["RENLAVIKConsole:FileDataApiAdress"] + "DownloadFile";
            error = "";
            string token;
            try
            {
                // The token request has its own try block. Both a thrown failure and a reported
                // failure therefore end with an empty array and error set.
                token = GetApiToken(ref error);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return Array.Empty<byte>();
            }

            if (!string.IsNullOrEmpty(error))
            {
                return Array.Empty<byte>();
            }
            try
            {
                // SendHttpRequestFileAsync throws when the service answers with JSON instead of
                // file bytes. That exception lands here and sets error to its message.
                return SendHttpRequestFileAsync<FileParamModel>(apiUrl, token, model);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return Array.Empty<byte>();
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="token"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <exception cref="Exception">响应头Content-Type异常导致无法下载文件，一般用于不存在文件的情况</exception>
        public static byte[] SendHttpRequestFileAsync<T>(string url, string token, T data = default(T))
        {
            using (WebClient webClient = new WebClient())
            {
                // Runs synchronously. The body is the JSON of data, which is "null" when data is
                // left at its default for a reference type, and the token goes in
                // AppAuthorization.
                webClient.Headers.Add("Content-Type", "application/json");
                webClient.Headers.Add("Accept", "application/json, text/javascript, */*; q=0.01");
                webClient.Headers.Add("AppAuthorization", token);
                //准备请求数据 
                string postData = JsonConvert.SerializeObject(data);
                byte[] postBytes = Encoding.UTF8.GetBytes(postData);
                string urlAdress = url;
                //上传请求数据并获取返回数据 
                byte[] responseData = webClient.UploadData(urlAdress, "POST", postBytes);
                // The whole header value is compared, so only a reply whose Content-Type is
                // exactly application/json is treated as a missing file.
                if (webClient.ResponseHeaders["Content-Type"] == "application/json")
                {
                    //当服务中文件不存时报错 Content Type   ->   application/json    空文件Content-Type   ->   application/octet-stream
                    throw new Exception("文件不存在");
                }
                return responseData;
            }
        }
        #endregion
    }
    #region 请求模型
    //上传文件后获取的模型
    public class FileParamModel
    {
        /// <summary>
        /// Returned in data after an upload, and posted back as the request body for a download.
        /// </summary>
        public string relativePath { get; set; }
        public string appCode { get; set; }
        public decimal? fileid { get; set; }
    }

    //需提交对象
    public class UploadFile
    {
        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string extension { get; set; }

        /// <summary>
        /// 业务代码
        /// </summary>
        public string appCode { get; set; }

        /// <summary>
        /// 业务代码 业务自定义文件类型
        /// </summary>
        public string wjlb { get; set; }

        /// <summary>
        /// 业务数据
        /// </summary>
        public List<UploadFileBizData> bizData { get; set; }
    }
    //业务数据
    public class UploadFileBizData
    {
        public string key { get; set; }
        public string value { get; set; }
    }
    #endregion

    #region EIP请求模型

    /// <summary>
    /// Envelope for file-service replies. PostFileToServer also fills it locally with code 302 or
    /// 500 on failure.
    /// </summary>
    public class ResultData<T>
    {
        /// <summary>
        /// 状态（200成功，400错误）
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public T data { get; set; }
    }

    public class Data
    {
        public string token { get; set; }
        public string tokenHead { get; set; }
        public int expiresIn { get; set; }
        public string PrevieFileToken { get; set; }
    }

    /// <summary>
    /// Token reply. GetApiToken reads success, message and data.token from it.
    /// </summary>
    public class RootAppToken
    {
        public int code { get; set; }
        public string message { get; set; }
        public string error { get; set; }
        public Data data { get; set; }
        public string success { get; set; }
        public string traceId { get; set; }
    }
    #endregion
}
