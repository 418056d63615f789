/*
 * Carries the outcome of a request as a success flag, code, message and a data payload. The static
 * Success and Error factories set only the flag plus data or message, and leave the other
 * properties null.
 */
using System;

using JsonHelpers;

namespace ClientDLL.Model
{
    public class HttpResult
    {
        /// <summary>
        /// 请求是否成功的返回结果
        /// </summary>
        public bool success { get; set; }
        
        /// <summary>
        /// 返回代码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// 返回数据
        /// </summary>
        public Object data { get; set; }

        /// <summary>
        /// Serializes data to JSON on every read, and gives an empty string instead when data is
        /// null.
        /// </summary>
        public string DataJson
        {
            get
            {
                return data != null ? JsonHelper.SerializeObject(data) : "";
            }
        }

        public static HttpResult Success(){
            return Success(null);
        }

        public static HttpResult Success(Object data){
            HttpResult result = new HttpResult();
            result.success = true;
            result.data = data;
            return result;
        }

        public static HttpResult Error(String message){
            HttpResult result = new HttpResult();
            result.success = false;
            result.message = message;
            return result;
        }
    }
}
