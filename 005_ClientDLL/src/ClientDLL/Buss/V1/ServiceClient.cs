/*
 * Static facade that routes login, licensing and service calls to one of two back ends:
 * DogServiceClient for the dongle scheme, and WebApiClient otherwise. Most routing methods choose
 * a back end from SessionStore's IsNewScheme. Login first passes its haveDog argument to that
 * method, while Activate branches on haveDog directly. Calls that exist only on the web side go
 * straight to WebApiClient. Init loads the native dongle library and UnInit releases it; login,
 * activation, encrypted-data reads and validation are serialized on one lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ClientDLL.Dlg;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Text;
using App.Network;
using DogRegistry.Client;
using Context;
using Client.Networking;
using DongleAccess;
using Diagnostics;
using HardwareIds;
using Strings;
using AppPaths;
using Crypto;

namespace ClientDLL.Buss.V1
{
    public class ServiceClient
    {   
        /// <summary>
        /// Shared lock for Login, Activate, ReadEncData and ValidCode only. The other members run
        /// without it, so they can overlap with these.
        /// </summary>
        private static readonly object _obj = new object();
      
        #region 新增服务

        /// <summary>
        /// 登录系统
        /// </summary>
        /// <param name="username">登录用户名</param>
        /// <param name="password">密码</param>
        /// <param name="bl">硬件码绑定方式</param>
        /// <param name="code">网点号</param>
        /// <param name="dictData">加密数据</param>
        /// <param name="trialUser">是否是试用用户</param>
        /// <param name="autoLogin">自动登录</param>
        public static string Login(string username, string password, bool bl, string code, Dictionary<string, string> dictData, ref bool trialUser, bool autoLogin = false,bool haveDog = false)
        {
            lock (_obj)
            {
                // The return value of this call is ignored, and the branch below depends on the
                // parameterless IsNewScheme. Only the web path writes trialUser; the dongle path
                // leaves the caller's value unchanged.
                SessionStore.GetInstance().IsNewScheme(haveDog);
                if (SessionStore.GetInstance().IsNewScheme())
                {
                    return DogServiceClient.SaveRecordChanges(username, password, bl, autoLogin, code, dictData);
                }

                return WebApiClient.SendWithCache(username, password, bl, autoLogin, code, dictData, ref trialUser);
            }
        }

        /// <summary>
        /// 激活
        /// </summary>
        public static string Activate(string userName, string password, Dictionary<string, string> dictData,bool haveDog = false)
        {
            lock (_obj)
            {
                // Branches on haveDog itself rather than on the session scheme, so activation can
                // take the dongle path even when the session reports the other scheme.
                if (haveDog)
                {
                    return DogServiceClient.SubmitForm(userName,password, dictData);
                }
                return WebApiClient.UpdateActivationToken(userName, password, dictData);
            }
        }


        /// <summary>
        /// 读取加密数据
        /// </summary>
        public static Dictionary<string, string> ReadEncData(string userName, string key)
        {
            lock (_obj)
            {

                // Uses whatever scheme the session reports at this moment; this method has no
                // haveDog argument.
                if (SessionStore.GetInstance().IsNewScheme())
                {
                    return DogServiceClient.GetRecordSummary(userName, key);
                }
                return WebApiClient.BuildAccessHeaders(userName, key);
            }
        }


        /// <summary>
        /// 注销
        /// </summary>
        public static string Logout()
        {
            // Not locked, unlike Login, although it uses the same session check.
            if (!SessionStore.GetInstance().IsNewScheme())
            {
                return WebApiClient.CheckAuthorized();
            }
            return DogServiceClient.RequestSessionToken();
        }

        /// <summary>
        /// 获取授权信息
        /// </summary>
        /// <param name="code">授权码</param>
        public static Dictionary<string, object> GetAccredit(string code = "")
        {
            if (!SessionStore.GetInstance().IsNewScheme())
            {
                // The web path gets an empty second argument, and the default code of "" passes
                // unchanged to either back end.
                return WebApiClient.SubmitSafely(code, "");
            }
            return DogServiceClient.GetDateEntries(code);
        }

        /// <summary>
        /// 验证授权信息
        /// </summary>
        /// <param name="timingCheck">防止循环调用静态变量标志</param>
        public static Dictionary<string, object> ValidCode(string code, bool timingCheck = false)
        {
            lock (_obj)
            {
                try
                {
                    if (!SessionStore.GetInstance().IsNewScheme())
                    {
                        // timingCheck is forwarded only on the dongle path.
                        return WebApiClient.CheckStatus(code, "");
                    }
                    return DogServiceClient.GetDogStatus(code, timingCheck);
                }
                catch (Exception ex)
                {
                    // The error is logged and rethrown wrapped, with the original kept as
                    // InnerException, so the outer message is only the prefix.
                    LogHelper.LogError("ServiceClient ValidCode:" + ex.Message);
                    throw new Exception("ServiceClient ValidCode:", ex);
                }
            }
        }

        /// <summary>
        /// 服务下载包
        /// </summary>
        public static HttpWebResponse DownloadPricePack(string packageName, int packageType)
        {
            // Download, recommendation, file logging, server info and update checks always use
            // WebApiClient, whatever the scheme.
            return WebApiClient.OpenDownloadRange(packageName, packageType);
        }

        /// <summary>
        /// 推荐方案
        /// </summary>
        public static bool RecommendScheme(int rsType, string reqParam, out string resData, out string errMsg)
        {
            return WebApiClient.TryGetUpdate(rsType, reqParam, out resData, out errMsg);
        }

        /// <summary>
        /// 记录文件日志
        /// </summary>
        public static bool FileLogRecord(List<Dictionary<string, string>> data)
        {
            return WebApiClient.UploadRecords(data);
        }

        public static Dictionary<string, object> GetRecommendServerInfo(string code)
        {
            return WebApiClient.QueryStatus(code);
        }

        /// <summary>
        /// 获取快速budingtoken
        /// </summary>
        public static string QuickToken()
        {
            try
            {
                return WebApiClient.FetchNotice();
            }
            catch (Exception ex)
            {
                // The exception message is returned in place of the token, so a caller cannot tell
                // an error text from a token by its type.
                LogHelper.LogError("ServiceClient QuickToken:" + ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// 激活试用用户
        /// </summary>
        public static Dictionary<string,object> ActiveTrialUser(string phoneNum,string validNum,string linkName)
        {
            return WebApiClient.PostFeedback(phoneNum, validNum, linkName);
        }


         /// <summary>
        /// 发送激活码
        /// </summary>
        public static string SendActiveCode(string phoneNum)
        {
            try
            {
                return WebApiClient.ValidateTicket(phoneNum);
            }
            catch (Exception ex)
            {
                // As in QuickToken, the error message comes back as the normal return value.
                LogHelper.LogError("ServiceClient SendActiveCode" + ex.Message);
                return ex.Message;
            }
        }

        public static Dictionary<string, object> GetLoginInfo()
        {
            // A fresh dictionary is built on each call, so Add cannot meet duplicate keys.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("UserName", SessionStore.GetInstance().GetUserName());
            data.Add("Code", SessionStore.GetInstance().GetCode());
            data.Add("ServiceIp", SessionStore.GetInstance().GetServiceIP());
            return data;
        }
        #endregion


        #region 国产化新增系列
        /// <summary>
        /// 软件初始化
        /// </summary>
        public static void SoftInit()
        {
            HardwareIdProvider.PrefetchHardwareIds();
        }

        /// <summary>
        /// 软件初始化
        /// </summary>
        public static void Init(string fn, string softCode)
        {
            // The soft code is stored before the library is loaded; UnInit releases the library
            // loaded here.
            SessionStore.GetInstance().SetSoftCode(softCode);
            DongleSession.LoadLibrary(fn);
        }

        public static void UnInit()
        {
            DongleSession.UnloadLibrary();
        }

        /// <summary>
        /// 获取加密数据
        /// </summary>
        public static bool ReadDogUserInfo(Dictionary<string, object> data, out string errMsg)
        {
            return DogServiceClient.SelectDogAndLoad(data, out errMsg);
        }

        /// <summary>
        /// 获取所有加密数据
        /// </summary>
        public static List<Dictionary<string, string>> GetALLDogInfo(Dictionary<string, object> data, out string errMsg)
        {
            return DogServiceClient.ReadDogList(data, out errMsg);
        }

        /// <summary>
        /// 激活
        /// </summary>
        public static bool SetActiveDog(string userName, Dictionary<string, object> data,out string errMsg)
        {
            return DogServiceClient.TryLoadDogRecord(userName, data,out errMsg);
        }

        /// <summary>
        /// 获取更新应用
        /// </summary>
        public static List<Dictionary<string, object>> CheckUpdate(List<Dictionary<string, object>> datas)
        {
            return WebApiClient.FetchRecords(datas);
        }

        /// <summary>
        /// 获取cook登录信息
        /// </summary>
        public static Dictionary<string, object> GetCookUserInfo()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                // A missing cache file is not an error: flag is true and data is empty, the same
                // result as an empty file.
                if (!File.Exists(FilePaths.LoginCacheFile))
                {
                    data.Add("flag", true);
                    data.Add("data", "");
                    return data;
                }
                using (StreamReader sr = new StreamReader(FilePaths.LoginCacheFile, Encoding.UTF8))
                {
                    String line;
                    StringBuilder sbCook = new StringBuilder();
                    // Lines are joined without separators, so hex text split across lines is
                    // rebuilt as one string before decryption.
                    while ((line = sr.ReadLine()) != null)
                    {
                        sbCook.Append(line);
                    }
                    string loginInfo = sbCook.ToString();
                    if (!string.IsNullOrEmpty(loginInfo))
                    {
                        data.Add("flag", true);
                        data.Add("data", DesHelper.DecryptHex(loginInfo));
                        return data;
                    }
                    else
                    {
                        data.Add("flag", true);
                        data.Add("data", "");
                        return data;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, in reading the file or in DecryptHex, gives flag false with the
                // exception message as data.
                data.Add("flag", false);
                data.Add("data", ex.Message);
                return data;
            }
        }

        public static void ShowAuthMgr(Control owner, int viewModel = 1)
        {
            // GetAccredit runs with its default empty code. The prefix text is added only when the
            // login-info entry named by StringTable 216 is non-empty.
            Dictionary<string, object> accredit = GetAccredit();
            string str = "";
            Dictionary<string, object> loginInfo = GetLoginInfo();
            if (!string.IsNullOrEmpty(loginInfo[StringTable.Get(216)].ToString()))
            {
                str = StringTable.Get(3008) + loginInfo[StringTable.Get(216)].ToString();
            }
            frmAuthList.ShowAuthMgr(owner, accredit, str, viewModel);
        }

        public static bool GetAuthInfo(out Dictionary<string, object> userInfo, out ArrayList authList, out string errMsg)
        {
            // The out values are set first, so every return path leaves them assigned; userInfo is
            // filled even when the result is false.
            authList = null;
            errMsg = "";
            userInfo = GetLoginInfo();
            Dictionary<string, object> accredit = GetAccredit();
            bool result;
            // There are three outcomes. A null result gives false with an empty errMsg. A true
            // flag entry gives true, with the list entry cast to ArrayList. Any other result gives
            // false, with the error text entry as errMsg.
            if (accredit == null)
            {
                result = false;
            }
            else if ((bool)accredit[StringTable.Get(466)])
            {
                authList = (ArrayList)accredit[StringTable.Get(484)];
                result = true;
            }
            else
            {
                errMsg = accredit[StringTable.Get(3018)].ToString();
                result = false;
            }
            return result;
        }
        #endregion
    }
}
