using AppPaths;
using ClientDLL.Model;
using Context;
using JsonHelpers;
using Licensing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace RemoteApi
{
    /// <summary>
    /// The licence web service as ClientDLL.Buss.V2.ServiceClient calls it. Each call posts a JSON
    /// object to {ServerUrl}/api/{name} and reads the answer as an HttpResult
    /// ({"success", "code", "message", "data"}). The session token, once the server gave one,
    /// goes along in the "token" field. A missing server setting or a failed request is an
    /// HttpResult with success false.
    /// </summary>
    internal static class ServerApi
    {
        private static HttpResult Post(string name, Dictionary<string, object> fields)
        {
            // Add throws when the caller already put a "token" or "softCode" field in, and this
            // runs outside the try, so that error reaches the caller. The caller's dictionary also
            // keeps both entries.
            fields.Add("token", SessionStore.Instance().GetToken());
            fields.Add("softCode", SessionStore.Instance().GetSoftCode());
            try
            {
                string url = FilePaths.GetServerUrl();
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url.TrimEnd('/') + "/api/" + name);
                byte[] body = Encoding.UTF8.GetBytes(JsonHelper.SerializeObject(fields));
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                // This is the UTF-8 byte count, not the character count, so multi-byte text still
                // matches what is written below.
                request.ContentLength = body.Length;
                // HttpWebRequest.Timeout is in milliseconds.
                request.Timeout = FilePaths.GetRequestTimeout();
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                // GetResponse throws WebException on a non-success status, so server errors arrive
                // through the catch with no body read.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    HttpResult result = JsonHelper.DeserializeObject<HttpResult>(reader.ReadToEnd());
                    // A body that deserializes to null still yields a failed result, so callers
                    // never get null.
                    return result ?? HttpResult.Error("授权服务器返回无法识别");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including timeouts and bad JSON, becomes success false with the
                // exception text as message.
                return HttpResult.Error(ex.Message);
            }
        }

        private static Dictionary<string, object> Fields(params object[] namesAndValues)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            // Names and values come in pairs, and a trailing name without a value is dropped:
            // ("a", 1, "b") gives {a: 1}.
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                // A name that is not a string throws InvalidCastException, and a repeated name
                // throws ArgumentException.
                fields.Add((string)namesAndValues[i], namesAndValues[i + 1]);
            }
            return fields;
        }

        /// <summary>
        /// Logs in. The remembered login record is written first, with the password only when it
        /// is to be remembered (bl); a granted login keeps user, password and token in the session.
        /// </summary>
        public static HttpResult SendAuthorizedPost(string username, string password, bool bl, bool autoLogin, string code, Dictionary<string, string> dictData)
        {
            // The password is kept in the login record only when it is to be remembered.
            if (bl)
            {
                ActivationStore.AppendLogEntry(username, password, bl, autoLogin);
            }
            else
            {
                ActivationStore.AppendLogEntry("", "", bl, autoLogin);
            }
            // Before the first login this sends whatever token the session still holds, which may
            // be null.
            HttpResult result = Post("Login", Fields("userName", username, "password", password, "code", code, "data", dictData));
            if (result.success)
            {
                SessionStore.Instance().SetUserName(username);
                SessionStore.Instance().SetPWD(password);
                // A granted login whose data is null leaves the session without a token.
                SessionStore.Instance().SetUserToken(result.data == null ? null : result.data.ToString());
                SessionStore.Instance().SetAutoLogin(autoLogin);
            }
            return result;
        }

        public static HttpResult FetchUserProfile(string modelcode)
        {
            return Post("GetUserInfo", Fields("userName", SessionStore.Instance().GetUsername(), "modelCode", modelcode));
        }

        public static HttpResult QueryByCode(string snCode)
        {
            return Post("VerifyActivationCode", Fields("snCode", snCode));
        }

        /// <summary>
        /// action is used directly as the endpoint name.
        /// </summary>
        public static HttpResult SubmitOrderDetails(string action, string phoneNum, string validNum, string userName, string password, string snCode)
        {
            return Post(action, Fields("phoneNum", phoneNum, "validNum", validNum, "userName", userName, "password", password, "snCode", snCode));
        }

        public static HttpResult SendRecordUpdate(string phoneNum, string validNum, string deviceCode)
        {
            return Post("UnbindingDevice", Fields("phoneNum", phoneNum, "validNum", validNum, "deviceCode", deviceCode));
        }

        public static HttpResult SubmitFeedback(string userName, string password, string verifyToken)
        {
            return Post("ChangePassword", Fields("userName", userName, "password", password, "verifyToken", verifyToken));
        }

        public static HttpResult ChangePhoneNum(string verifyToken, string phoneNum, string validNum)
        {
            return Post("ChangePhoneNum", Fields("verifyToken", verifyToken, "phoneNum", phoneNum, "validNum", validNum));
        }

        /// <summary>The token, software code and the named value the server holds for the user; null when refused.</summary>
        public static Dictionary<string, string> BuildOrderHeaders(string userName, string key)
        {
            HttpResult result = Post("ReadData", Fields("userName", userName, "key", key));
            if (!result.success)
            {
                return null;
            }
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("token", SessionStore.Instance().GetToken());
            headers.Add("softCode", SessionStore.Instance().GetSoftCode());
            // Missing data becomes an empty string. A key of "token" or "softCode" makes this Add
            // throw.
            headers.Add(key, result.data == null ? "" : result.data.ToString());
            return headers;
        }

        /// <summary>Logs out; the session token is dropped whatever the server answers.</summary>
        public static HttpResult RefreshServerState()
        {
            HttpResult result = Post("Logout", Fields("userName", SessionStore.Instance().GetUsername()));
            // This runs even when Post failed, so a failed logout still clears the local token.
            SessionStore.Instance().SetUserToken(null);
            return result;
        }

        public static HttpResult SendGuardedRequest(string code)
        {
            return Post("GetAccredit", Fields("userName", SessionStore.Instance().GetUsername(), "code", code));
        }

        public static HttpResult SyncAccountBinding(string code)
        {
            return Post("VerifyAuthority", Fields("userName", SessionStore.Instance().GetUsername(), "code", code));
        }

        public static HttpResult QueryOrderStatus(string phoneNum, string code)
        {
            return Post("SendTelValidCode", Fields("phoneNum", phoneNum, "code", code));
        }

        public static HttpResult SubmitCancelRequest(string userName, string phoneNum, string validNum)
        {
            return Post("VerifyTelCode", Fields("userName", userName, "phoneNum", phoneNum, "validNum", validNum));
        }

        public static HttpResult FetchUserNotices(string userName)
        {
            return Post("SendImageValidCode", Fields("userName", userName));
        }

        public static HttpResult SubmitRefundRequest(string userName, string imageNum, string validNum)
        {
            return Post("VerifyImageCode", Fields("userName", userName, "imageNum", imageNum, "validNum", validNum));
        }

        public static HttpResult FetchDefaultPage()
        {
            return Post("QuickToken", Fields("userName", SessionStore.Instance().GetUsername()));
        }
    }
}
