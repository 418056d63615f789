using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using AppPaths;
using Strings;
using SystemReport;
using Licensing;
using App.Network;
using Crypto;
using Context;
using Session;
using JsonHelpers;
using HitCounting;

namespace Client.Networking
{
    internal class WebApiClient
    {
        /// <summary>
        /// 登录，并按需在本地缓存登录信息
        /// </summary>
        /// <param name="user">用户账号</param>
        /// <param name="pwd">密码</param>
        /// <param name="isContainPwd">是否读取下次免密码登录</param>
        /// <param name="nb">登录失败时服务端是否返回了用户信息</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SendWithCache(string user, string pwd, bool isContainPwd, bool isContainMacIp, string hdHash, Dictionary<string, string> outParam, ref bool nb)
        {
            nb = false;
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                return StringTable.Get(4298);
            }
            MachineInfoCollection r = new MachineInfoCollection(false);
            r.SetPrimaryValue(hdHash);
            r.SetEntry(StringTable.Get(1098), user);
            r.SetEntry(StringTable.Get(1134), pwd);
            r.SetPrimaryValue(hdHash);
            if (isContainPwd)
            {
                ActivationStore.AppendLogEntry(user, pwd, isContainPwd, isContainMacIp);
            }
            else
            {
                ActivationStore.AppendLogEntry("", "", isContainPwd, isContainMacIp);
            }
            string xmlStr = r.BuildPayload();
            string resXml = NetworkProbe.PostRequestText(url + StringTable.Get(3408), StringTable.Get(3448) + DesHelper.EncryptForUrl(xmlStr));
            Dictionary<string, object> dicRs = r.DeserializeEntries(resXml, true);//解析返回的XML字符串
            //---------提取dicRs中result值，来判断登录是否成功-----------
            string errorMsg;
            bool isSuccess = CheckResultIsSuccess(dicRs, user, out errorMsg);//判断结果是否成功

            if (isSuccess)
            {//成功
                //更新param参数列表
                string errorInfo = UpdateActivationToken(user, pwd, outParam);
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    return errorInfo;
                }
                UserSession session;
                if (!ActivationStore.VerifyActivation(user, "", out session))
                {
                    return StringTable.Get(3354);
                }
                Dictionary<string, object> mDataSet = (Dictionary<string, object>)dicRs[StringTable.Get(484)];
                SessionStore.GetLoginSession().SetUserName(mDataSet[StringTable.Get(3464)].ToString());
                SessionStore.GetLoginSession().SetUserCode(mDataSet[StringTable.Get(216)].ToString());
                SessionStore.GetLoginSession().SetPWD(mDataSet[StringTable.Get(3474)] == null ? "" : mDataSet[StringTable.Get(3474)].ToString());
                SessionStore.GetLoginSession().SetRole(mDataSet[StringTable.Get(2992)] == null ? "" : mDataSet[StringTable.Get(2992)].ToString());
                SessionStore.GetLoginSession().SetHderURL(pwd);
                if (mDataSet.ContainsKey(StringTable.Get(3516)))
                {//如果  返回了  下载的接口参数
                    Dictionary<string, object> dicInterFacParam = (Dictionary<string, object>)mDataSet[StringTable.Get(3516)];
                    ActivationStore.WriteJsonFile(FilePaths.InterfaceConfigPath, dicInterFacParam);
                }
                //提取tokenInfo节点值，存起来
                Dictionary<string, object> retDic = new Dictionary<string, object>();

                retDic.Add(StringTable.Get(1098), user);//用户名
                retDic.Add(StringTable.Get(1134), ActivationStore.ComputeMd5Hex(pwd));//密码
                retDic.Add(StringTable.Get(1164), ActivationStore.GetTimestamp());
                retDic.Add(StringTable.Get(1154), SessionStore.GetLoginSession().GetHderURL());

                retDic.Add(StringTable.Get(1176), r[StringTable.Get(1176)]);

                if (isContainPwd)
                {
                    //序列化后存储本地
                    string json = r.SerializeObject(retDic);
                    ActivationStore.WriteEncryptedFile(FilePaths.LoginCachePath, json);
                }
                return null;
            }
            else
            {
                if (dicRs.ContainsKey(StringTable.Get(484)))
                {//返回了数据集时，把其中的用户名以及账号、密码写入会话
                    Dictionary<string, object> mDataSetTemp = (Dictionary<string, object>)dicRs[StringTable.Get(484)];
                    string userNameTemp = mDataSetTemp[StringTable.Get(3464)].ToString();
                    nb = !string.IsNullOrEmpty(userNameTemp);
                    SessionStore.GetLoginSession().SetUserName(userNameTemp);
                    SessionStore.GetLoginSession().SetUserCode(user);
                    SessionStore.GetLoginSession().SetHderURL(pwd);
                }
                return dicRs[StringTable.Get(3018)].ToString();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string UpdateActivationToken(string user, string pwd, Dictionary<string, string> paramDic)
        {
            MachineInfoCollection request = new MachineInfoCollection(false);
            request.SetEntry(StringTable.Get(1098), user);
            request.SetEntry(StringTable.Get(1134), pwd);
            string url = FilePaths.GetServerUrl();
            if (!NetworkProbe.IsNetworkConnected())
            {
                return StringTable.Get(3188);
            }
            string errorMsg = "";
            request.SetEntry(StringTable.Get(1472), JsonHelper.SerializeDictionary<string, string>(paramDic));
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(3268), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
            if (!CheckResultIsSuccess(result, user, out errorMsg))
            {
                return errorMsg;
            }

            Dictionary<string, object> dataSet = (Dictionary<string, object>)result[StringTable.Get(484)];
            ActivationStore.ScheduleActivation(user, "", dataSet);
            return "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> BuildAccessHeaders(string user, string key)
        {
            UserSession session;
            if (ActivationStore.VerifyActivation(user, "", out session))
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add(StringTable.Get(1398), session.GetToken());
                headers.Add(StringTable.Get(1436), session.GetSoftCode());
                headers.Add(key, session.GetExtraData()[key]);
                return headers;
            }

            return null;
        }

        #region 对外使用
        /// <summary>
        /// 刷新授权
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string RefreshActivation(string code)
        {
            RegisterDevice();
            UserSession session;
            if (!ActivationStore.VerifyActivation(SessionStore.GetLoginSession().GetUserCode(), "", out session))
            {
                return StringTable.Get(3354);
            }
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                return StringTable.Get(4298);
            }
            MachineInfoCollection request = new MachineInfoCollection();
            request.SetPrimaryValue(code);
            request.SetEntry(StringTable.Get(3392), session.GetToken());
            request.SetEntry(StringTable.Get(1410), session.GetUserName());
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(7342), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {//成功
                ActivationStore.ScheduleActionStart(SessionStore.GetLoginSession().GetUserCode(), "");
                HitCounter.Stop();
                return null;
            }
            return result[StringTable.Get(3018)].ToString();

        }

        /// <summary>
        /// 查询授权状态
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> CheckStatus(string code, string pwd = "")
        {
            Dictionary<string, object> retDic = new Dictionary<string, object>();
            retDic.Add(StringTable.Get(466), false);
            retDic.Add(StringTable.Get(484), null);
            RegisterDevice();
            UserSession session;
            if (!ActivationStore.VerifyActivation(SessionStore.GetLoginSession().GetUserCode(), pwd, out session))
            {
                retDic.Add(StringTable.Get(3018), StringTable.Get(3354));
                return retDic;
            }
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                retDic.Add(StringTable.Get(3018), StringTable.Get(4298));
                return retDic;
            }
            MachineInfoCollection request = new MachineInfoCollection();
            request.SetPrimaryValue(code);
            request.SetEntry(StringTable.Get(3392), session.GetToken());
            request.SetEntry(StringTable.Get(1410), session.GetUserName());
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(7392), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {//成功
                ActivationStore.ScheduleActionStart(SessionStore.GetLoginSession().GetUserCode(), pwd);
                HitCounter.Stop();
            }
            return result;
        }

        /// <summary>
        /// 获取通知
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FetchNotice()
        {
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                return StringTable.Get(4298);
            }
            MachineInfoCollection r = new MachineInfoCollection();
            string xmlStr = r.BuildPayload();
            string resXml = NetworkProbe.PostRequestText(url + StringTable.Get(7440), StringTable.Get(3448) + DesHelper.EncryptForUrl(xmlStr));
            Dictionary<string, object> dicRs = r.DeserializeEntries(resXml, true);//解析返回的XML字符串
            object rs = dicRs[StringTable.Get(466)];
            if (Convert.ToBoolean(rs))
            {
                string reposeResult = dicRs[StringTable.Get(484)].ToString();

                return reposeResult;
            }
            return dicRs[StringTable.Get(3018)].ToString();
        }

        /// <summary>
        /// 提交反馈
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> PostFeedback(string user, string pwd, string type)
        {
            string url = FilePaths.GetServerUrl();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (string.IsNullOrEmpty(url))
            {
                dic.Add(StringTable.Get(3018), StringTable.Get(4298));
                return dic;
            }
            MachineInfoCollection r = new MachineInfoCollection();

            r.SetEntry(StringTable.Get(5214), user);
            r.SetEntry(StringTable.Get(5234), pwd);
            r.SetEntry(StringTable.Get(3474), type);
            string xmlStr = r.BuildPayload();
            string resXml = NetworkProbe.PostRequestText(url + StringTable.Get(7490), StringTable.Get(3448) + DesHelper.EncryptForUrl(xmlStr));
            Dictionary<string, object> dicRs = r.DeserializeEntries(resXml, true);//解析返回的XML字符串
            return dicRs;
        }

        /// <summary>
        /// 校验凭据
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ValidateTicket(string ticket)
        {
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                return StringTable.Get(4298);
            }
            MachineInfoCollection r = new MachineInfoCollection();
            r.SetEntry(StringTable.Get(5214), ticket);
            string xmlStr = r.BuildPayload();
            string resXml = NetworkProbe.PostRequestText(url + StringTable.Get(7558), StringTable.Get(3448) + DesHelper.EncryptForUrl(xmlStr));
            Dictionary<string, object> dicRs = r.DeserializeEntries(resXml, true);//解析返回的XML字符串
            object rs = dicRs[StringTable.Get(466)];
            if (Convert.ToBoolean(rs))
            {//成功
                return "";
            }
            return dicRs[StringTable.Get(3018)].ToString();
        }

        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HttpWebResponse OpenDownload(string path)
        {
            UserSession session;
            if (!ActivationStore.VerifyActivation(SessionStore.GetLoginSession().GetUserCode(), SessionStore.GetLoginSession().GetPWD(), out session))
            {
                throw new Exception(StringTable.Get(3354));
            }
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception(StringTable.Get(4298));
            }
            MachineInfoCollection request = new MachineInfoCollection();
            request.SetPrimaryValue(StringTable.Get(154));
            request.SetEntry(StringTable.Get(7614), path);
            request.SetEntry(StringTable.Get(3392), session.GetToken());
            request.SetEntry(StringTable.Get(1410), session.GetUserName());
            string xmlStr = request.BuildPayload();
            return NetworkProbe.PostForResponse(url + StringTable.Get(7632), StringTable.Get(3448) + DesHelper.EncryptForUrl(xmlStr));
        }

        /// <summary>
        /// 获取文件-多线程分块下载
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static HttpWebResponse OpenDownloadRange(string path, int type)
        {
            UserSession session;
            if (!ActivationStore.VerifyActivation(SessionStore.GetLoginSession().GetUserCode(), SessionStore.GetLoginSession().GetPWD(), out session))
            {
                throw new Exception(StringTable.Get(3354));
            }
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception(StringTable.Get(4298));
            }
            MachineInfoCollection request = new MachineInfoCollection();
            request.SetEntry(StringTable.Get(7614), path);
            request.SetEntry(StringTable.Get(7696), (object)type);
            request.SetEntry(StringTable.Get(3392), session.GetToken());
            request.SetEntry(StringTable.Get(1410), session.GetUserName());
            string xmlStr = request.BuildPayload();
            return NetworkProbe.PostForResponse(url + StringTable.Get(7722), StringTable.Get(3448) + DesHelper.EncryptForUrl(xmlStr));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RegisterDevice()
        {
            if (!File.Exists(FilePaths.PendingActivationPath))
            {
                return false;
            }

            FileInfo fileInfo = new FileInfo(FilePaths.PendingActivationPath);
            if (fileInfo.Length == 0)
            {
                return false;
            }

            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception(StringTable.Get(4298));
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            ActivationStore.AddSystemInfo(data);
            data.Add(StringTable.Get(7786), ActivationStore.ReadActivationFile());
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            string json = serializer.Serialize(data);
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(7804), StringTable.Get(3448) + DesHelper.EncryptForUrl(json));
            string plain = DesHelper.DecryptHex(response);
            Dictionary<string, object> result = serializer.Deserialize<Dictionary<string, object>>(plain);//尝试解析返回的Result节点
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {
                ActivationStore.DeleteActivationFile();
                return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool UploadRecords(List<Dictionary<string, string>> records)
        {

            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception(StringTable.Get(4298));
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(StringTable.Get(7854), records);
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            string json = serializer.Serialize(data);
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(7874), StringTable.Get(3448) + DesHelper.EncryptForUrl(json));
            string plain = DesHelper.DecryptHex(response);
            Dictionary<string, object> result = serializer.Deserialize<Dictionary<string, object>>(plain);//尝试解析返回的Result节点
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {
                return true;
            }
            throw new Exception(result[StringTable.Get(3018)].ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool TryGetUpdate(int addOrEdit, string xmlHashToken, out string xmlHash, out string errorMsg)
        {
            UserSession session;
            if (!ActivationStore.VerifyActivation(SessionStore.GetLoginSession().GetUserCode(), SessionStore.GetLoginSession().GetPWD(), out session))
            {
                throw new Exception(StringTable.Get(3354));
            }
            xmlHash = errorMsg = "";
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                errorMsg = StringTable.Get(4298);
                return false;
            }

            MachineInfoCollection request = new MachineInfoCollection();
            if (addOrEdit == 1)
            {//新增
                request.SetPrimaryValue(StringTable.Get(7926));
            }
            else
            {//修改
                request.SetPrimaryValue(StringTable.Get(7936));
            }
            request.SetEntry(StringTable.Get(7946), xmlHashToken);
            request.SetEntry(StringTable.Get(3392), session.GetToken());
            request.SetEntry(StringTable.Get(1410), session.GetUserName());
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(7978), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {//成功
                xmlHash = request.SerializeObject(result[StringTable.Get(484)]);
                return true;
            }
            errorMsg = result[StringTable.Get(3018)].ToString();
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> QueryStatus(string code)
        {
            Dictionary<string, object> failure = new Dictionary<string, object>();
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                failure.Add(StringTable.Get(466), false);
                failure.Add(StringTable.Get(3018), StringTable.Get(4298));
                return failure;
            }

            MachineInfoCollection request = new MachineInfoCollection();
            request.SetPrimaryValue(code);
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(8026), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CheckAuthorized()
        {
            if (NetworkProbe.IsNetworkConnected())
            {
                string url = FilePaths.GetServerUrl();
                if (string.IsNullOrEmpty(url))
                {
                    return StringTable.Get(4298);
                }
                MachineInfoCollection request = new MachineInfoCollection();
                string payload = request.BuildPayload();
                string response = NetworkProbe.PostRequestText(url + StringTable.Get(4334), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
                if (response == null)
                {
                    return StringTable.Get(4376);
                }
                Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
                object success = result[StringTable.Get(466)];
                if (Convert.ToBoolean(success))
                {//成功
                    SessionStore.SetHaveLogin();
                    return null;
                }
                return result[StringTable.Get(3018)].ToString();
            }
            else
            {
                return null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [Obsolete("已过时方法")]
        public static string SendLegacyPayload(Dictionary<string, object> param)
        {
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                return StringTable.Get(4298);
            }
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            string json = serializer.Serialize(param);
            string response = NetworkProbe.PostRequestText(url ?? "", StringTable.Get(3448) + DesHelper.EncryptForUrl(json));
            if (response == null)
            {
                return StringTable.Get(4376);
            }
            string plain = DesHelper.DecryptHex(response);
            Dictionary<string, object> result = serializer.Deserialize<Dictionary<string, object>>(plain);
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {
                return null;
            }
            return result[StringTable.Get(3018)].ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ClearUserData(string code, string pwd = "")
        {
            RegisterDevice();
            UserSession session;
            if (!ActivationStore.VerifyActivation(SessionStore.GetLoginSession().GetUserCode(), pwd, out session))
            {
                return StringTable.Get(3354);
            }
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                return StringTable.Get(4298);
            }
            MachineInfoCollection request = new MachineInfoCollection();
            request.SetPrimaryValue(code);
            request.SetEntry(StringTable.Get(3392), session.GetToken());
            request.SetEntry(StringTable.Get(1410), session.GetUserName());
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(7342), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {//成功
                ActivationStore.ScheduleActionStart(SessionStore.GetLoginSession().GetUserCode(), pwd);
                HitCounter.Stop();
                return null;
            }
            return result[StringTable.Get(3018)].ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> SubmitSafely(string code, string pwd = "")
        {
            UserSession session;
            if (!ActivationStore.VerifyActivation(SessionStore.GetLoginSession().GetUserCode(), pwd, out session))
            {
                Dictionary<string, object> noActivation = new Dictionary<string, object>();
                noActivation.Add(StringTable.Get(466), false);
                noActivation.Add(StringTable.Get(3018), StringTable.Get(3354));
                return noActivation;
            }
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                Dictionary<string, object> noUrl = new Dictionary<string, object>();
                noUrl.Add(StringTable.Get(466), false);
                noUrl.Add(StringTable.Get(3018), StringTable.Get(4298));
                return noUrl;
            }

            MachineInfoCollection request = new MachineInfoCollection();
            request.SetPrimaryValue(code);
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(8094), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            string plain = DesHelper.DecryptHex(response);
            Dictionary<string, object> result = request.DeserializeEntries(plain, false);
            try
            {
                object success = result[StringTable.Get(466)];
                if (Convert.ToBoolean(success))
                {

                    Dictionary<string, object> succeeded = new Dictionary<string, object>();
                    succeeded.Add(StringTable.Get(466), true);
                    succeeded.Add(StringTable.Get(484), result[StringTable.Get(484)]);
                    ActivationStore.WriteEncryptedFile(FilePaths.SyncDataPath, plain);
                    return succeeded;
                }
                else
                {
                    Dictionary<string, object> failed = new Dictionary<string, object>();
                    failed.Add(StringTable.Get(466), false);
                    failed.Add(StringTable.Get(3018), result[StringTable.Get(3018)].ToString());
                    return failed;
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, object> error = new Dictionary<string, object>();
                error.Add(StringTable.Get(466), false);
                error.Add(StringTable.Get(3018), ex.Message);
                return error;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Dictionary<string, object>> FetchRecords(List<Dictionary<string, object>> records)
        {
            string url = FilePaths.GetServerUrl();
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception(StringTable.Get(4298));
            }
            MachineInfoCollection request = new MachineInfoCollection();
            request.SetEntry(StringTable.Get(8146), records);
            string payload = request.BuildPayload();
            string response = NetworkProbe.PostRequestText(url + StringTable.Get(8168), StringTable.Get(3448) + DesHelper.EncryptForUrl(payload));
            Dictionary<string, object> result = request.DeserializeEntries(response, true);//解析返回的XML字符串
            object success = result[StringTable.Get(466)];
            if (Convert.ToBoolean(success))
            {//成功
                return ((System.Collections.ArrayList)result[StringTable.Get(484)]).Cast<Dictionary<string, object>>().ToList();
            }
            return null;
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CheckResultIsSuccess(Dictionary<string, object> result, string user, out string errorMsg)
        {
            errorMsg = "";
            bool success = Convert.ToBoolean(result[StringTable.Get(466)]);
            if (!success)
            {
                errorMsg = result[StringTable.Get(3018)].ToString();
                return false;
            }
            return true;
        }
    }
}
