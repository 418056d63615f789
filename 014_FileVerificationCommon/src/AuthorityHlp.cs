/*
 * Wraps the client library's account and licensing service in static methods. Most of them pass
 * their arguments unchanged to the V2 ServiceClient and hand its HttpResult back, so the caller
 * must check the success flags and messages. A few do local work on top. The image-code methods
 * turn a Base64 image from the reply into a WPF ImageSource, GenerateCode builds random strings,
 * IsUserActivate looks for a license file on disk, and ReadDogUserInfo calls the V1 client
 * instead. Every method is marked NoInlining, so each call keeps its own stack frame.
 */
using ClientDLL.Buss.V2;
using ClientDLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media;

namespace FileVerification.Common
{
    public static class AuthorityHlp
    {
        public const string CST_DDN_CLIENTDLL = "ClientDLL.dll";
        public const string CST_DDN_LOCKLIB = "LockLib.dll";

        #region 定义接口

        /// <summary>
        /// ClientDLL: 登录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult Login(string username, string password, bool bl, string code, bool autoLogin = false)
        {
            // The last argument is always passed as null, and autoLogin is false when the caller
            // leaves it out.
            return ServiceClient.Login(username, password, bl, code, autoLogin, null);
        }

        /// <summary>
        /// ClientDLL: 获取用户信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult GetAccredit()
        {
            try
            {
                return ServiceClient.GetAccredit("");
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, whatever its type, becomes a plain Exception. Its
                // text is a prompt about the ClientService key file followed by the original
                // message, and the original is not attached as InnerException, so callers see
                // neither its type nor its stack trace.
                throw new Exception("提示:未找到ClientService密钥文件,请打开ClientService获取密钥文件!" + ex.Message);
            }
        }

        /// <summary>
        /// ClientDLL: 退出登录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult Logout()
        {
            return ServiceClient.Logout();
        }

        /// <summary>
        /// 生成随机码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GenerateCode(int n, bool b = false)
        {
            // The alphabet has 36 characters (digits and lower-case letters); b = true appends the
            // 26 upper-case letters, giving 62.
            string checkCode = "0123456789abcdefghijklmnopqrstuvwxyz";
            if (b)
            {
                checkCode += "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            }
            StringBuilder sb = new StringBuilder();
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                // Each character uses four fresh cryptographic random bytes, read as an unsigned
                // 32-bit number and reduced modulo the alphabet length; for example 100 % 36 = 28
                // picks 's'. When n is zero or negative the loop never runs and the result is an
                // empty string.
                for (int i = 0; i < n; i++)
                {
                    random.GetBytes(buffer);
                    int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)checkCode.Length);
                    sb.Append(checkCode.Substring(index, 1));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// ClientDLL: 获取Cookie中的用户信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult GetCookUserInfo()
        {
            return ServiceClient.GetCookUserInfo();
        }

        /// <summary>
        /// ClientDLL: 验证授权
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult VerifyAuthority(string code)
        {
            return ServiceClient.VerifyAuthority(code);
        }

        /// <summary>
        /// ClientDLL: 验证手机验证码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult VerifyTelCode(string phoneNum, string validNum, string userName = "")
        {
            return ServiceClient.VerifyTelCode(phoneNum, validNum, userName);
        }

        /// <summary>
        /// ClientDLL: 验证图形验证码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult VerifyImageCode(string imageNum, string validNum, string userName = "")
        {
            return ServiceClient.VerifyImageCode(imageNum, validNum, userName);
        }

        /// <summary>
        /// ClientDLL: 验证激活码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult VerifyActivationCode(string code)
        {
            return ServiceClient.VerifyActivationCode(code);
        }

        /// <summary>
        /// ClientDLL: 发送手机验证码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult SendTelValidCode(string phone, string code)
        {
            return ServiceClient.SendTelValidCode(phone, code);
        }

        /// <summary>
        /// ClientDLL: 发送图片验证码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageSource SendImageValidCode()
        {
            var res = ServiceClient.SendImageValidCode();
            // A failed reply becomes an exception carrying the server message, so callers get
            // either an image or an exception.
            if (!res.success)
            {
                throw new Exception(res.message);
            }
            // The reply data must be a string-keyed dictionary with a Base64 "codeImg" entry;
            // otherwise the cast, the key lookup or the Base64 decode throws.
            Dictionary<string, object> dic = (Dictionary<string, object>)(object)res.data;
            byte[] codeBuffer = Convert.FromBase64String(dic["codeImg"].ToString());
            // The using block disposes the stream as soon as the conversion call returns.
            using (MemoryStream stream = new MemoryStream(codeBuffer))
            {
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream);
                return FileHelper.GetBitMapSourceFromBitmap(bitmap);
            }
        }
        /// <summary>
        /// ClientDLL: 发送图片验证码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageSource SendImageValidCode(out string code)
        {
            var res = ServiceClient.SendImageValidCode();
            if (!res.success)
            {
                throw new Exception(res.message);
            }
            Dictionary<string, object> dic = (Dictionary<string, object>)(object)res.data;
            // The "checkCode" value is decoded and then encoded again. A value that is not valid
            // Base64 therefore throws FormatException here, and the out value is the re-encoded
            // form of the same bytes.
            var nums = Convert.FromBase64String(dic["checkCode"].ToString());
            code = Convert.ToBase64String(nums);
            byte[] codeBuffer = Convert.FromBase64String(dic["codeImg"].ToString());
            MemoryStream stream = new MemoryStream(codeBuffer);
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream);
            return FileHelper.GetBitMapSourceFromBitmap(bitmap);
        }

        /// <summary>
        /// ClientDLL: 更换手机号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult ChangePhoneNum(string phoneNum, string validNum, string verifyToken)
        {
            return ServiceClient.ChangePhoneNum(phoneNum, validNum, verifyToken);
        }

        /// <summary>
        /// ClientDLL: 修改密码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult ChangePassword(string userName, string password, string verifyToken)
        {
            return ServiceClient.ChangePassword(userName, password, verifyToken);
        }

        /// <summary>
        /// ClientDLL:获取个人信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult GetUserInfo(string modelcode)
        {
            return ServiceClient.GetUserInfo(modelcode);
        }

        /// <summary>
        /// ClientDLL: 解绑设备
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult UnbindingDevice(string phoneNum, string validNum, string deviceCode)
        {
            return ServiceClient.UnbindingDevice(phoneNum, validNum, deviceCode);
        }

        /// <summary>
        /// ClientDLL: 用户激活
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult UserActivation(string snCode, string phoneNum, string validNum, string userName, string password)
        {
            return ServiceClient.UserActivation(snCode, phoneNum, validNum, userName, password);
        }

        /// <summary>
        /// ClientDLL: 用户延期
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResult UserExtension(string snCode, string phoneNum, string validNum)
        {
            return ServiceClient.UserExtension(snCode, phoneNum, validNum);
        }

        /// <summary>
        /// ClientDLL: 获取token
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetToken()
        {
            var result = ServiceClient.QuickToken();
            // Only the data part of the QuickToken reply is returned, turned into text by
            // ToSafeString.
            return result.data.ToSafeString();
        }

        /// <summary>
        /// ClientDLL:检测是否安装对应激活码文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsUserActivate(string name)
        {
            // The activation name comes from the service; a null or empty name returns false
            // without touching the disk.
            string userCode = ServiceClient.GetActivateName(name).ToSafeString();
            if (string.IsNullOrEmpty(userCode))
            {
                return false;
            }
            // The license is looked for under the application's base directory; for example a name
            // "abc" is checked as license\abc.lic there.
            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license", userCode + ".lic"));
        }

        #endregion

        /// <summary>
        /// ClientDLL: 读取加密锁中的用户信息（找不到加密锁时返回 false 并给出错误信息）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ReadDogUserInfo(Dictionary<string, object> data, ref string errorMessage)
        {
            // This call goes to the V1 ServiceClient, unlike the V2 client used above. The
            // callee's out parameter writes straight into the caller's ref variable, so whatever
            // errorMessage held before is replaced.
            return ClientDLL.Buss.V1.ServiceClient.ReadDogUserInfo(data, out errorMessage);
        }
    }
}
