using App.Interop;
using ClientDLL.Dlg;
using Context;
using DongleAccess;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DogRegistry.Client
{
    /// <summary>
    /// The dongle (USB key) scheme behind ClientDLL.Buss.V1.ServiceClient: login, activation,
    /// reading and checking go to the dongle through DongleSession. The dongle's account name is
    /// the user name and its password the login password. Results are null / "success" true on
    /// success, else an error message; without a dongle every call fails.
    /// </summary>
    internal static class DogServiceClient
    {
        private static string dogKey;
        private static string dogPwd;

        private static string GetPwd(Dictionary<string, object> data)
        {
            return data != null && data.ContainsKey("PWD") ? Convert.ToString(data["PWD"]) : "";
        }

        private static Dictionary<string, object> Status(bool success, string message)
        {
            Dictionary<string, object> status = new Dictionary<string, object>();
            status.Add("success", success);
            status.Add("message", message);
            return status;
        }

        /// <summary>Logs in with the dongle whose account is username; null on success.</summary>
        public static string SaveRecordChanges(string username, string password, bool bl, bool autoLogin, string code, Dictionary<string, string> dictData)
        {
            string errorMsg;
            try
            {
                if (!DongleSession.TryVerifyDongle(username, password, out errorMsg))
                {
                    return errorMsg;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            dogKey = username;
            dogPwd = password;
            SessionStore.GetInstance().SetUserName(username);
            SessionStore.GetInstance().SetUserCode(code);
            SessionStore.SetHaveLogin();
            return null;
        }

        /// <summary>Activates the dongle whose account is userName; null on success.</summary>
        public static string SubmitForm(string userName, string password, Dictionary<string, string> dictData)
        {
            string errorMsg;
            try
            {
                return DongleSession.TryStampRecord(userName, password, new List<InteropStructs.HeaderRecord>(), out errorMsg) ? null : errorMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>The account held on the logged-in dongle, key naming its hardware id; null when it cannot be read.</summary>
        public static Dictionary<string, string> GetRecordSummary(string userName, string key)
        {
            InteropStructs.AccountRecord account = new InteropStructs.AccountRecord();
            string hardwareId = "";
            string errorMsg;
            try
            {
                if (!DongleSession.TryReadDetails(userName, dogPwd, ref account, ref hardwareId, out errorMsg))
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
            Dictionary<string, string> summary = new Dictionary<string, string>();
            summary.Add("UserName", account.Name);
            summary.Add("Code", account.Number);
            summary.Add(key, hardwareId);
            return summary;
        }

        /// <summary>Logs out of the dongle.</summary>
        public static string RequestSessionToken()
        {
            dogKey = null;
            dogPwd = null;
            return null;
        }

        /// <summary>The licence the logged-in dongle holds, in the form frmAuthList lists.</summary>
        public static Dictionary<string, object> GetDateEntries(string code)
        {
            InteropStructs.LicenseRecord licence = new InteropStructs.LicenseRecord();
            string errorMsg;
            try
            {
                if (!DongleSession.TryReadStatusRecord(dogKey, dogPwd, ref licence, out errorMsg))
                {
                    return Status(false, errorMsg);
                }
            }
            catch (Exception ex)
            {
                return Status(false, ex.Message);
            }
            Dictionary<string, object> authInfo = new Dictionary<string, object>();
            authInfo.Add("ModelNameCode", code);
            authInfo.Add("AuthEndDate", licence.Text);
            Dictionary<string, object> accredit = Status(true, "");
            accredit.Add("authInfo", new ArrayList { authInfo });
            return accredit;
        }

        /// <summary>Checks that the logged-in dongle is still there and valid.</summary>
        public static Dictionary<string, object> GetDogStatus(string code, bool timingCheck)
        {
            string errorMsg;
            try
            {
                return Status(DongleSession.TryVerifyDongle(dogKey, dogPwd, out errorMsg), errorMsg);
            }
            catch (Exception ex)
            {
                return Status(false, ex.Message);
            }
        }

        /// <summary>The dongles that answer to data["PWD"]; null with errMsg when none can be listed.</summary>
        public static List<Dictionary<string, string>> ReadDogList(Dictionary<string, object> data, out string errMsg)
        {
            List<Dictionary<string, string>> keyList;
            try
            {
                if (DongleSession.TryListDevices(GetPwd(data), out keyList, out errMsg))
                {
                    return keyList;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Lists the dongles, lets the user pick one in frmSelectDog and loads it as the session's
        /// dongle.
        /// </summary>
        public static bool SelectDogAndLoad(Dictionary<string, object> data, out string errMsg)
        {
            List<Dictionary<string, string>> keyList = ReadDogList(data, out errMsg);
            if (keyList == null)
            {
                return false;
            }
            if (keyList.Count == 0)
            {
                errMsg = "未找到加密狗";
                return false;
            }
            string userName = "";
            if (!frmSelectDog.ShowDog(keyList, ref userName))
            {
                errMsg = "未选择加密狗";
                return false;
            }
            return TryLoadDogRecord(userName, data, out errMsg);
        }

        /// <summary>Makes the activated dongle whose account is userName the session's dongle.</summary>
        public static bool TryLoadDogRecord(string userName, Dictionary<string, object> data, out string errMsg)
        {
            InteropStructs.AccountRecord account = new InteropStructs.AccountRecord();
            string hardwareId = "";
            try
            {
                if (!DongleSession.TryReadCheckedDetails(userName, GetPwd(data), ref account, ref hardwareId, out errMsg))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
            dogKey = userName;
            dogPwd = GetPwd(data);
            SessionStore.GetInstance().SetUserName(account.Name);
            SessionStore.GetInstance().SetUserCode(account.Number);
            return true;
        }
    }
}
