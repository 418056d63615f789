/*
 * Checks login and session state using dictionaries read by ActivationStore.ReadStatusFile, each
 * holding a "state" flag, a "message" and a JSON "data" string. ValidateRemoteLogin compares a
 * stored session's account, hashed token and machine code with the caller's values and, on a
 * match, fills the shared SessionStore. VerifyToken, ParseResponse and StartRefreshTimer read the
 * session status file; StartRefreshTimer looks for a session entry matching the machine info and
 * then starts one shared ten-minute timer. Each tick lowers every entry's countdown by 10 and
 * writes the payload back. The string-returning methods return null on success and a message on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.Runtime.CompilerServices;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Login.Sessions
{
    class SessionValidator
    {
        /// <summary>
        /// Shared by StartRefreshTimer, which creates it at most once, and OnRefreshTimerTick,
        /// which pauses and resumes it; it stays null until a matching session entry is found.
        /// </summary>
        private static System.Windows.Forms.Timer refreshTimer;
        /// <summary>校验当前会话是否已登录</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ValidateRemoteLogin(string account, string token)
        {
            // Builds the caller's side of the comparison: the token is hashed with
            // ActivationStore.ComputeMd5Hex and "Version" holds the machine code, so a stored
            // session matches only for the same account, token and machine.
            Dictionary<string, Object> request = new Dictionary<string, object>();
            request.Add("account", account);
            request.Add("use_token", Licensing.ActivationStore.ComputeMd5Hex(token));
            request.Add("Version", HardwareIds.HardwareIdProvider.GetMachineCode());
            Dictionary<string, Object> status = Licensing.ActivationStore.ReadStatusFile(AppPaths.FilePaths.LoginStatusFile);
            // A result without a "state" key throws KeyNotFoundException, which reaches the caller
            // because this method has no try block.
            object state = status["state"];
                        if (System.Convert.ToBoolean(state))
            {
                string data = status["data"].ToString();
                // Empty data gives a generic error instead of a deserialization attempt.
                if (string.IsNullOrEmpty(data))
                {
                    return "获取用户会话未知错误";
                }
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                Dictionary<string, Object> session = serializer.Deserialize<Dictionary<string, Object>>(data);
                // All three values must be equal as strings; any mismatch is reported as the
                // session being logged in elsewhere, and a parsed session lacking one of the keys
                // throws.
                if (session != null && session["account"].ToString() == request["account"].ToString() && session["use_token"].ToString() == request["use_token"].ToString() && session["Version"].ToString() == request["Version"].ToString())
                {
                    // On a match, the file's session key and the raw, unhashed token go into the
                    // singleton store.
                    Context.SessionStore.Instance().SetSessionKey(session["sessionKey"].ToString());
                    Context.SessionStore.Instance().SetAccount(account);
                    Context.SessionStore.Instance().SetUserToken(token);
                    return null;
                }
                else
                {
                    return "会话已被他人登陆";
                }
            } else {
                // A false state passes the file's own message through.
                return status["message"].ToString();
            }
        }



          /// <summary>校验当前会话是否已登录</summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
        public static string VerifyToken(string value)
        {
            SystemReport.MachineInfoCollection info = new SystemReport.MachineInfoCollection();
            info.SetPrimaryValue(value);
            // Only the file's "state" decides the result; the message is returned when it is
            // false.
            Dictionary<string, Object> status = Licensing.ActivationStore.ReadStatusFile(AppPaths.FilePaths.SessionStatusFile);
            object state = status["state"];
            if (System.Convert.ToBoolean(state))
            {
                return null;
            }
            else
            {
                return status["message"].ToString();
            }
        }




        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, Object> ParseResponse(string value)
        {
            // The read sits outside the try, so exceptions thrown while reading propagate;
            // everything after it is turned into a failure dictionary.
            Dictionary<string, Object> status = Licensing.ActivationStore.ReadStatusFile(AppPaths.FilePaths.SessionStatusFile);
            try
            {
                object state = status["state"];
                if (System.Convert.ToBoolean(state))
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Success returns the parsed "data" object as it is, while failures return a
                    // two-entry dictionary with "state" false and a "message".
                    return serializer.Deserialize<Dictionary<string, Object>>(status["data"].ToString());
                }
                else
                {
                    Dictionary<string, Object> failure = new Dictionary<string, object>();
                    failure.Add("state", false);
                    failure.Add("message", status["message"].ToString());
                    return failure;
                }
            }
            catch (Exception ex)
            {
                // Missing keys or malformed JSON produce the same failure shape, carrying the
                // exception message.
                Dictionary<string, Object> error = new Dictionary<string, object>();
                error.Add("state", false);
                error.Add("message", ex.Message);
                return error;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StartRefreshTimer(string value)
        {
            // The collection seeded with value supplies the "Version" and the second field that
            // each session entry is compared with below.
            SystemReport.MachineInfoCollection info = new SystemReport.MachineInfoCollection();
            info.SetPrimaryValue(value);
            Dictionary<string, Object> status = Licensing.ActivationStore.ReadStatusFile(AppPaths.FilePaths.SessionStatusFile);
            // A null or empty status, or a false state, gives the same message as finding no
            // matching entry.
            if (status != null && status.Count > 0 && System.Convert.ToBoolean(status["state"]))
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                Dictionary<string, Object> payload = serializer.Deserialize<Dictionary<string, Object>>(status["data"].ToString());
                // The nested "data" must be a JSON array, which JavaScriptSerializer yields as an
                // ArrayList of dictionaries; any other shape throws InvalidCastException here.
                System.Collections.ArrayList sessions = (System.Collections.ArrayList)payload["data"];
                System.Collections.IEnumerator enumerator = sessions.GetEnumerator();
                string al = "";
                string am = "";
                int an = 0;
                while (enumerator.MoveNext())
                {
                    Dictionary<string, Object> ap = (Dictionary<string, Object>)enumerator.Current;
                    // These four lookups discard their values, but a missing key throws, so every
                    // entry must carry all four.
                    ap["A-x-a-c-l-o-u-G-Z-l-i-r-e-k-j-s-Ifegwsv".Replace("-", "")].ToString();
                    ap["N-p-b-G-_-s-u-X-k-h-t-A-y-u-f-e-z-Irclgnv-K-M-E-v-Z-IrhAs".Replace("-", "")].ToString();
                    ap["G-Q-Q-B-n-j-a-I-n-v-J-Kamd-s".Replace("-", "")].ToString();
                    ap["D-C-N-U-J-t-O-I-t-I-t-2-8-I-t-I3-P-Axq".Replace("-", "")].ToString();
                    // Optional fields default to an empty string, and the countdown defaults to
                    // 960 when absent.
                    al = (ap.ContainsKey("NezVN_IgtsWYrke2WqwXxq".Replace("_", "")) ? ap["NezVN_IgtsWYrke2WqwXxq".Replace("_", "")].ToString() : "");
                    am = (ap.ContainsKey("Version") ? ap["Version"].ToString() : "");
                    an = (ap.ContainsKey("iUPceOilsdeKR-ant_suywjelknGRDur".Replace("_", "")) ? Convert.ToInt32(ap["iUPceOilsdeKR-ant_suywjelknGRDur".Replace("_", "")]) : 960);
                    // The first entry matching both values with a positive countdown succeeds; for
                    // example, an entry with a countdown of 0 is rejected even when both values
                    // match.
                    if (am == info["Version"].ToString() && al == info["NezVN_IgtsWYrke2WqwXxq".Replace("_", "")].ToString() &&
                        an > 0)
                    {
                        // The null check keeps repeated successful calls from creating another
                        // timer or attaching another Tick handler.
                        if (refreshTimer == null)
                        {
                            refreshTimer = new System.Windows.Forms.Timer();
                            refreshTimer.Interval = 1000 * 60 * 10; //定时时间间隔毫秒，每10分钟执行动作一次
                            refreshTimer.Tick += new EventHandler(OnRefreshTimerTick); //响应函数
                            refreshTimer.Enabled = true; //Timer启用
                        }


                        return null;
                    }
                }

                // No entry in the list matched.
                return "用户登陆异常,请重新登陆";
            }
            else
            {
                return "用户登陆异常,请重新登陆";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnRefreshTimerTick(object sender, System.EventArgs e)
        {
            // Stops the timer while the file is read and rewritten; finally re-enables it, even
            // after a logged exception.
            refreshTimer.Enabled = false;
            try
            {
                Dictionary<string, Object> status = Licensing.ActivationStore.ReadStatusFile(AppPaths.FilePaths.SessionStatusFile);
                if (status != null && status.Count > 0 && System.Convert.ToBoolean(status["state"]))
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    Dictionary<string, Object> payload = serializer.Deserialize<Dictionary<string, Object>>(status["data"].ToString());
                    System.Collections.ArrayList sessions = (System.Collections.ArrayList)payload["data"];
                    System.Collections.IEnumerator enumerator = sessions.GetEnumerator();
                    int al = 0;
                    while (enumerator.MoveNext())
                    {
                        Dictionary<string, Object> am = (Dictionary<string, Object>)enumerator.Current;
                        // Unlike StartRefreshTimer there is no default here; an entry without the
                        // countdown key throws and aborts the tick before anything is written.
                        al = Convert.ToInt32(am["iUPceOilsdeKR-ant_suywjelknGRDur".Replace("_", "")]);/*
                                             *会话超时数
                                             */
                        if (al > 0)
                        {
                            // One tick every ten minutes lowers the count by 10, so 960 reaches 0
                            // after 96 ticks, after which StartRefreshTimer rejects that entry; a
                            // count of 5 becomes -5 and is then left alone.
                            am["iUPceOilsdeKR-ant_suywjelknGRDur".Replace("_", "")] = (al - 10); //超时数自动递减
                        }
                    }

                    // The whole payload, including entries left unchanged, is serialized and
                    // written back through WriteEncryptedFile.
                    Licensing.ActivationStore.WriteEncryptedFile(AppPaths.FilePaths.SessionStatusFile, serializer.Serialize(payload));
                }

              }
            catch (Exception ex)
            {
                // Errors are logged with the status file path and not rethrown, so the timer keeps
                // running.
                Diagnostics.LogHelper.LogException(AppPaths.FilePaths.SessionStatusFile, ex);

            }
            finally
            {
                refreshTimer.Enabled = true;
            }
        }
    }
}
