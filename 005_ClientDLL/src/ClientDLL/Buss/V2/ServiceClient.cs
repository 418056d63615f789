/*
 * Static entry point the client uses for login, activation, device, password and verification-code
 * operations against the remote service. Each method forwards its arguments to one ServerApi call
 * and returns what that call yields. Most of these calls run inside one shared static lock, so
 * only one of them is in flight at a time; Logout and the phone, image-code and token calls run
 * without it. Wrapped failures are logged and rethrown as a new Exception that has a fixed label
 * and keeps the original as its inner exception. GetCookUserInfo reads the locally saved,
 * hex-encoded encrypted user record and reports every failure as an error result instead.
 */
using AppPaths;
using ClientDLL.Model;
using Context;
using Crypto;
using Diagnostics;
using HardwareIds;
using Licensing;
using RemoteApi;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ClientDLL.Buss.V2
{
    public class ServiceClient
    {
        /// <summary>
        /// 保证各项静态实例变量同一时刻只有一个线程可进行执行
        /// </summary>
        private static readonly Object LOCK = new Object();
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="bl">重复登录</param>
        /// <param name="code"></param>
        /// <param name="autoLogin">是否自动登入</param>
        /// <param name="dictData">保存数据</param>
        /// <returns></returns>
        public static HttpResult Login(
            String username,
            String password,
            Boolean bl,
            String code,
            Boolean autoLogin,
            Dictionary<String, String> dictData)
        {
            lock (LOCK)
            {
                // Auto-login is cleared on the session before the request is sent, so the flag is
                // already false even if the post fails or throws.
                SessionStore.Instance().SetAutoLogin(false);
                // The argument order differs from this method's parameters: autoLogin is passed
                // before code.
                HttpResult result = ServerApi.SendAuthorizedPost(username, password, bl, autoLogin, code, dictData);
                return result;
            }
        }
        /// <summary>
        /// 获取用户详细信息
        /// </summary>
        /// <returns></returns>
        public static HttpResult GetUserInfo(String modelcode)
        {
            lock (LOCK)
            {
                return ServerApi.FetchUserProfile(modelcode);
            }
        }
        /// <summary>
        /// 校验激活码
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static HttpResult VerifyActivationCode(String snCode)
        {
            lock (LOCK)
            {
                return ServerApi.QueryByCode(snCode);
            }
        }
        /// <summary>
        /// 修改密码时、发送/取消短信验证码时
        /// 用户激活时都调用此接口接口
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static HttpResult UserActivation(
            String snCode,
            String phoneNum,
            String validNum,
            String userName,
            String password)
        {
            lock (LOCK)
            {
                // This is the same server call as UserExtension, with a different leading
                // operation string; here the user name and password come from the caller.
                return ServerApi.SubmitOrderDetails("BindingPhoneNum",
                    phoneNum, validNum, userName, password, snCode);
            }
        }
        /// <summary>
        /// 用户绑定时
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public static HttpResult UserExtension(String snCode,
            String phoneNum,
            String validNum)
        {
            lock (LOCK)
            {
                // The user name and password are read from SessionStore at call time, so whatever
                // the session holds at that moment is sent.
                return ServerApi.SubmitOrderDetails("ExtensionUser",
                    phoneNum, validNum, SessionStore.Instance().GetUsername(), SessionStore.Instance().GetPassword(), snCode);
            }
        }
        /// <summary>
        /// 解绑设备
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        public static HttpResult UnbindingDevice(
            String phoneNum,
            String validNum,
            String deviceCode)
        {
            lock (LOCK)
            {
                return ServerApi.SendRecordUpdate(phoneNum, validNum, deviceCode);
            }
        }
        /// <summary>
        /// 修改用户密码
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="verifyToken"></param>
        /// <returns></returns>
        public static HttpResult ChangePassword(String userName,
            String password,
            String verifyToken)
        {
            lock (LOCK)
            {
                return ServerApi.SubmitFeedback(userName, password, verifyToken);
            }
        }
        /// <summary>
        /// 修改用户绑定的手机号码
        /// </summary>
        /// <param name="phoneNum"></param>
        /// <param name="validNum"></param>
        /// <param name="verifyToken"></param>
        /// <returns></returns>
        public static HttpResult ChangePhoneNum(String phoneNum,
            String validNum,
            String verifyToken
            )
        {
            lock (LOCK)
            {
                try
                {
                    // verifyToken goes first, ahead of the phone number and code, unlike this
                    // method's own parameter order.
                    return ServerApi.ChangePhoneNum(verifyToken, phoneNum, validNum);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError("修改用户绑定的手机号码" + ex.Message);
                    // The new exception keeps ex as its InnerException, so Message carries only
                    // the fixed label and callers must inspect the inner exception for the cause;
                    // every wrapped method below follows this pattern.
                    throw new Exception("修改用户绑定的手机号码", ex);
                }
            }
        }
        /// <summary>
        /// 从验证服务器读取数据
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Dictionary<String, String> ReadData(String userName, String key)
        {
            lock (LOCK)
            {
                try
                {
                    // This returns a dictionary rather than an HttpResult, so a failure can only
                    // surface as the wrapped exception.
                    return ServerApi.BuildOrderHeaders(userName, key);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError("从验证服务器读取数据" + ex.Message);
                    throw new Exception("从验证服务器读取数据", ex);
                }
            }
        }
        /// <summary>
        /// 注销
        /// </summary>
        /// <returns></returns>
        public static HttpResult Logout()
        {
            // Unlike the neighbouring account calls, logout takes no lock and can run while a
            // locked request is still in progress.
            try
            {
                return ServerApi.RefreshServerState();
            }
            catch (Exception ex)
            {
                LogHelper.LogError("注销" + ex.Message);
                throw new Exception("注销", ex);
            }
        }
        /// <summary>
        /// 获取用户授权
        /// </summary>
        /// <returns></returns>
        public static HttpResult GetAccredit(String code = "")
        {
            lock (LOCK)
            {
                try
                {
                    return ServerApi.SendGuardedRequest(code);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError("获取用户授权" + ex.Message);
                    throw new Exception("获取用户授权", ex);
                }
            }
        }
        /// <summary>
        /// 验证授权
        /// </summary>
        /// <returns></returns>
        public static HttpResult VerifyAuthority(String code)
        {
            lock (LOCK)
            {
                try
                {
                    return ServerApi.SyncAccountBinding(code);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError("验证授权" + ex.Message);
                    throw new Exception("验证授权", ex);
                }
            }
        }
        /// <summary>
        /// 发送手机验证码
        /// </summary>
        /// <param name="phoneNum"></param>
        /// <returns></returns>
        public static HttpResult SendTelValidCode(String phoneNum, String code)
        {
            // No lock is taken here or in the verification-code and token methods that follow.
            try
            {
                return ServerApi.QueryOrderStatus(phoneNum, code);
            }
            catch (Exception ex)
            {
                LogHelper.LogError("发送手机验证码" + ex.Message);
                throw new Exception("发送手机验证码", ex);
            }
        }
        /// <summary>
        /// 校验手机验证码
        /// </summary>
        /// <param name="phoneNum"></param>
        /// <returns></returns>
        public static HttpResult VerifyTelCode(String phoneNum, String validNum, String userName = "")
        {
            try
            {
                // A null or empty userName falls back to the session's current user name. For
                // example, VerifyTelCode("p", "v") sends SessionStore's name, while
                // VerifyTelCode("p", "v", "u") sends "u".
                return ServerApi.SubmitCancelRequest(String.IsNullOrEmpty(userName) ? SessionStore.Instance().GetUsername() : userName, phoneNum, validNum);
            }
            catch (Exception ex)
            {
                LogHelper.LogError("校验手机验证码" + ex.Message);
                throw new Exception("校验手机验证码", ex);
            }
        }
        /// <summary>
        /// 发送图片验证码
        /// </summary>
        /// <returns></returns>
        public static HttpResult SendImageValidCode()
        {
            try
            {
                // The image-code request is keyed on the session's user name, so it depends on
                // what the session holds at call time.
                return ServerApi.FetchUserNotices(SessionStore.Instance().GetUsername());
            }
            catch (Exception ex)
            {
                LogHelper.LogError("发送图片验证码" + ex.Message);
                throw new Exception("发送图片验证码", ex);
            }
        }
        /// <summary>
        /// 验证图片验证码
        /// </summary>
        /// <param name="imageNum"></param>
        /// <returns></returns>
        public static HttpResult VerifyImageCode(String imageNum, String validNum, String userName = "")
        {
            try
            {
                // The user name is resolved the same way as in VerifyTelCode: an empty argument
                // uses the session's name.
                return ServerApi.SubmitRefundRequest(String.IsNullOrEmpty(userName) ? SessionStore.Instance().GetUsername() : userName, imageNum, validNum);
            }
            catch (Exception ex)
            {
                LogHelper.LogError("验证图片验证码" + ex.Message);
                throw new Exception("验证图片验证码", ex);
            }
        }
        /// <summary>
        /// 获取凭证
        /// </summary>
        /// <returns></returns>
        public static HttpResult QuickToken()
        {
            try
            {
                return ServerApi.FetchDefaultPage();
            }
            catch (Exception ex)
            {
                LogHelper.LogError("获取凭证" + ex.Message);
                throw new Exception("获取凭证", ex);
            }
        }
        /// <summary>
        /// 获取激活码名称
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static String GetActivateName(String userName)
        {
            // An empty second argument is passed, so the name depends only on userName here.
            return ActivationStore.BuildActivateName(userName, "");
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public static void SoftInit()
        {
            // This only prefetches hardware identifiers; the soft code is stored separately by
            // Init.
            HardwareIdProvider.PrefetchHardwareIds();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="softCode"></param>
        public static void Init(String softCode)
        {
            // The soft code is kept on the shared session instance, so a later call replaces it
            // for all callers.
            SessionStore.Instance().InitSoftCode(softCode);
        }
        /// <summary>
        /// 获取已经登入用户的信息
        /// </summary>
        /// <returns></returns>
        public static HttpResult GetCookUserInfo()
        {
            try
            {
                // A missing config file is reported as an error result rather than an exception.
                if (!File.Exists(FilePaths.UserConfigPath))
                {
                    return HttpResult.Error("未登陆成功");
                }

                Encoding coding = Encoding.UTF8;
                using (StreamReader sreader = new StreamReader(FilePaths.UserConfigPath, coding))
                {
                    String line = null;
                    StringBuilder sb = new StringBuilder();
                    // Lines are appended without separators, so any line breaks in the file are
                    // dropped before the text is decrypted.
                    while ((line = sreader.ReadLine()) != null)
                    {
                        sb.Append(line);
                    }
                    String userInfo = sb.ToString();
                    if (!String.IsNullOrEmpty(userInfo))
                    {
                        // The decrypted text becomes the success payload; a file that reads as
                        // empty gives the same error as a missing one.
                        return HttpResult.Success(DesHelper.DecryptHex(userInfo));
                    }
                    return HttpResult.Error("未登陆成功");
                }
            }
            catch (Exception e)
            {
                // Any failure, including a read or decrypt error, is returned as an error result
                // holding the exception message, unlike the other methods, which rethrow.
                return HttpResult.Error(e.Message);
            }
        }

    }
}
