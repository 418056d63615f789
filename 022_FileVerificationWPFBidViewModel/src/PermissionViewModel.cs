/*
 * Drives a WPF account panel through login, activation code redemption, password reset, forgotten
 * password, bound phone change, device unbinding and membership renewal. Each flow works by
 * switching SelectTabIndex to the next panel, and SelectItem keeps Title in step with it. Flows
 * that need checking first show an image captcha. RefrshVerifyCode stores its token, and
 * NextSelectTabIndex names the panel that comes after the captcha. Next an SMS code is sent with a
 * 60-second button countdown, and PhoneVerifyCodeNext sends it to the handler picked by
 * CurrentOperation. That handler keeps the server's verifyToken for the final change request.
 * Server calls go through AuthorityHlp, and on success the shared login state is set or cleared in
 * BaseEnv.CurrentUser, BaseViewModel.CurrentLoginUserName and MainViewModel.LoginUserName.
 */
using Caliburn.Micro;
using ClientDLL.Model;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class PermissionViewModel : BaseViewModel
    {
        /// <summary>
        /// Names the multi-step flow now running. Numbering starts at 1, so the default value 0 of
        /// an unset field matches no case, and both PhoneVerifyCodeNext and MsgBtnClick then do
        /// nothing.
        /// </summary>
        public enum CurrentOpr
        {
            忘记密码 = 1,
            解除绑定,
            修改密码,
            修改绑定手机,
        }
        /// <summary>
        /// Set by ForgetPwd, UnBindAccount, ResetPwd and ResetPhone. It is read later, when the
        /// user submits the SMS code or presses the result button, so it must be set before those
        /// steps run.
        /// </summary>
        CurrentOpr CurrentOperation;

        public PermissionViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // The handler is attached once, here. GetPhoneVerifyCode and GetNewPhoneVerifyCode
            // only Stop and Start the same timer, so restarting a countdown never adds a second
            // handler.
            _phoneVerifyCodeTimer.Tick += phoneVerifyCodeTimer_Tick;
        }

        /// <summary>
        /// Resets the panel for a fresh display. It starts on the login tab, or on the user-info
        /// tab when BaseEnv.CurrentUser is already set. It also empties the code and entry fields
        /// and puts the SMS button back to its idle state.
        /// </summary>
        public void Init()
        {
            SelectTabIndex = (int)BidObjs.CurrentUserCenterPanelIndex.Login;
            if (BaseEnv.CurrentUser != null)
            {
                SelectTabIndex = (int)BidObjs.CurrentUserCenterPanelIndex.UserInfo;
            }
            ImageVerifyCode = "";
            PhoneVerifyCode = "";
            ComfirmNewPwd = "";
            NewPhone = "";
            SnCode = "";
            // Stopping the timer here keeps a countdown left from an earlier visit from ticking on
            // and disabling the button again.
            _phoneVerifyCodeTimer.Stop();
            PhoneVerifyCodeBtnText = "获取验证码";
            PhoneVerifyCodeBtnEnabled = true;
        }

        /// <summary>
        /// Starts as the login panel's title, matching the login tab that Init selects by default.
        /// </summary>
        string _title = "登录";
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }
                _title = value;
                OnPropertyChanged(BidObjs.PropertyKeys.Title);
            }
        }


        int _selectTabIndex;
        public int SelectTabIndex
        {
            get { return _selectTabIndex; }
            set
            {
                if (_selectTabIndex == value)
                {
                    return;
                }
                _selectTabIndex = value;
                OnPropertyChanged(BidObjs.PropertyKeys.SelectTabIndex);
            }
        }

        /// <summary>
        /// The panel that follows a passed image captcha. ResetPwd, ResetPhone and UnBindAccount
        /// set it to the phone-code tab, and ForgetPwd sets it to the forgot-password phone-code
        /// tab. VerifyCodeNext and ForgetPwdNext then pass it to SelectItem.
        /// </summary>
        int _nextSelectTabIndex;
        public int NextSelectTabIndex
        {
            get { return _nextSelectTabIndex; }
            set
            {
                if (_nextSelectTabIndex == value)
                {
                    return;
                }
                _nextSelectTabIndex = value;
                OnPropertyChanged(BidObjs.PropertyKeys.NextSelectTabIndex);
            }
        }

        /// <summary>
        /// Switches to a tab and sets the matching Title. Tabs with no case below, such as the
        /// image-code and phone-code tabs, keep whatever Title the caller set before the call. That
        /// is why the flow starters set Title first.
        /// </summary>
        public void SelectItem(int tabIndex)
        {
            if (tabIndex == (int)BidObjs.CurrentUserCenterPanelIndex.UserExtension)
            {
                // When the extension tab is chosen and the button reads as renewal or upgrade, no
                // tab switch happens. Instead the portal is opened in the shell with the current
                // token appended, and the method returns.
                if (UserExtensionButtonContent == "会员续期" || UserExtensionButtonContent == BidObjs.MemberUpgrad)
                {
                    Helper.ShellExecute(0, "open", "https://portal.example/ariba/portal/index.html?token=" + AuthorityHlp.GetToken(), null, null, 1);
                    return;
                }
            }
            // The tab is set before the title switch, so an unknown index still changes the tab
            // and leaves Title unchanged.
            SelectTabIndex = tabIndex;
            switch (tabIndex)
            {
                case (int)BidObjs.CurrentUserCenterPanelIndex.Login:
                    Title = "登录";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.SnCode:
                    Title = "激活";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.UserActivation:
                    Title = "激活帐号";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.ActivationResult:
                    Title = "激活成功";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.Register:
                    Title = "注册";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.UserInfo:
                    Title = "帐号信息";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.OprResultMsg:
                case (int)BidObjs.CurrentUserCenterPanelIndex.UnBind:
                    Title = "帐号管理";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.ForgetPwd:
                    Title = "忘记密码";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.ResetPwd:
                    Title = "修改密码";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.ResetPhone:
                    Title = "修改绑定手机";
                    break;
                case (int)BidObjs.CurrentUserCenterPanelIndex.VIPExtensionResult:
                    Title = "会员续期";
                    break;
            }
        }


        /// <summary>
        /// Expects at least three values: a tab index, a threshold and a flag. With fewer, or with
        /// null, it returns Collapsed. With the flag false, it is Visible only when the index is
        /// below the threshold. The flag true inverts this. Example: index 2, threshold 5 gives
        /// Visible with false and Collapsed with true. Index 5, threshold 5 gives Collapsed with
        /// false and Visible with true.
        /// </summary>
        public override Visibility IsVisibility(List<object> paras)
        {
            if (paras == null || paras.Count < 3)
            {
                return Visibility.Collapsed;
            }
            int tabIndex = paras[0].ToInt();
            int field = paras[1].ToInt();
            bool refrence = paras[2].ToBool();
            if (tabIndex < field)
            {
                if (refrence == false)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                if (refrence == false)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 登录界面用户名
        /// </summary>
        string _loginUsername;
        /// <summary>
        /// Bound to the login form's text. OprAfterLogin copies it into
        /// BaseEnv.CurrentUser.UserName. UserActivation fills it with the newly activated name.
        /// </summary>
        public string LoginUsername
        {
            get { return _loginUsername; }
            set
            {
                if (string.Equals(_loginUsername, value, StringComparison.Ordinal))
                {
                    return;
                }
                _loginUsername = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UserName);
            }
        }
        /// <summary>
        /// 登录界面密码
        /// </summary>
        string _loginPassword;
        public string LoginPassword
        {
            get { return _loginPassword; }
            set
            {
                if (string.Equals(_loginPassword, value, StringComparison.Ordinal))
                {
                    return;
                }
                _loginPassword = value;
                OnPropertyChanged(BidObjs.PropertyKeys.Password);
            }
        }


        bool _isChkPwdRemember;
        /// <summary>
        /// Passed to AuthorityHlp.Login as the remember-password option. ShowRememberPassword
        /// restores it from the saved entry.
        /// </summary>
        public bool IsChkPwdRemember
        {
            get { return _isChkPwdRemember; }
            set
            {
                if (_isChkPwdRemember == value)
                {
                    return;
                }
                _isChkPwdRemember = value;
                OnPropertyChanged(BidObjs.PropertyKeys.IsChkPwdRemember);
            }
        }

        bool _isChkAutoLoginRemember;
        /// <summary>
        /// Passed to AuthorityHlp.Login. When ShowRememberPassword finds it restored as true, it
        /// triggers Login(true) with no click.
        /// </summary>
        public bool IsChkAutoLoginRemember
        {
            get { return _isChkAutoLoginRemember; }
            set
            {
                if (_isChkAutoLoginRemember == value)
                {
                    return;
                }
                _isChkAutoLoginRemember = value;
                OnPropertyChanged(BidObjs.PropertyKeys.IsChkAutoLoginRemember);
            }
        }

        string _userName;
        /// <summary>
        /// The account name reported by the server after login, separate from the typed
        /// LoginUsername. The SMS and image checks, and ChangePassword, send this value. The
        /// forgotten-password flow overwrites it with ForgetPwdUserName.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userName = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UserName2);
            }
        }

        string _userPhoneNum;
        /// <summary>
        /// Phone number on the account. OprAfterLogin and ForgetPwdNext fill it from server data.
        /// On the activation panel the user types it, and CheckSnCode clears it first.
        /// ResetPhoneLast replaces it with NewPhone.
        /// </summary>
        public string UserPhoneNum
        {
            get { return _userPhoneNum; }
            set
            {
                if (string.Equals(_userPhoneNum, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userPhoneNum = value;
                OnPropertyChanged(BidObjs.PropertyKeys.TelNumber);
            }
        }


        string _displayUserPhoneNum;
        /// <summary>
        /// Masked form of the phone number shown to the user: the first three characters, then
        /// BidObjs.DeviceCodeMask, then everything from index 7.
        /// </summary>
        public string DisPlayUserPhoneNum
        {
            get { return _displayUserPhoneNum; }
            set
            {
                if (string.Equals(_displayUserPhoneNum, value, StringComparison.Ordinal))
                {
                    return;
                }
                _displayUserPhoneNum = value;
                OnPropertyChanged(BidObjs.PropertyKeys.DisPlayTelNumber);
            }
        }

        int _maxBindNum;
        public int MaxBindNum
        {
            get { return _maxBindNum; }
            set
            {
                if (_maxBindNum == value)
                {
                    return;
                }
                _maxBindNum = value;
                OnPropertyChanged(BidObjs.PropertyKeys.MaxBindNum);
            }
        }

        int _bindNum;
        public int BindNum
        {
            get { return _bindNum; }
            set
            {
                if (_bindNum == value)
                {
                    return;
                }
                _bindNum = value;
                OnPropertyChanged(BidObjs.PropertyKeys.BindNum);
            }
        }

        /// <summary>
        /// Shown as bound/max. For example, BindNum 2 and MaxBindNum 5 give 2/5.
        /// </summary>
        string _disPlayBindNum;
        public string DisPlayBindNum
        {
            get { return _disPlayBindNum; }
            set
            {
                if (string.Equals(_disPlayBindNum, value, StringComparison.Ordinal))
                {
                    return;
                }
                _disPlayBindNum = value;
                OnPropertyChanged(BidObjs.PropertyKeys.DisPlayBindNum);
            }
        }

        string _loginTime;
        public string LoginTime
        {
            get { return _loginTime; }
            set
            {
                if (string.Equals(_loginTime, value, StringComparison.Ordinal))
                {
                    return;
                }
                _loginTime = value;
                OnPropertyChanged(BidObjs.PropertyKeys.LoginTime);
            }
        }

        string _expirationTime;
        /// <summary>
        /// Raw expiry string from the server. An empty value is treated in OprAfterLogin as having
        /// no membership expiry.
        /// </summary>
        public string ExpirationTime
        {
            get { return _expirationTime; }
            set
            {
                if (string.Equals(_expirationTime, value, StringComparison.Ordinal))
                {
                    return;
                }
                _expirationTime = value;
                OnPropertyChanged(BidObjs.PropertyKeys.ExpirationTime);
            }
        }

        string _disPlayExpirationTime;
        public string DisPlayExpirationTime
        {
            get { return _disPlayExpirationTime; }
            set
            {
                if (string.Equals(_disPlayExpirationTime, value, StringComparison.Ordinal))
                {
                    return;
                }
                _disPlayExpirationTime = value;
                OnPropertyChanged(BidObjs.PropertyKeys.DisPlayExpirationTime);
            }
        }


        string _userMemberType;
        /// <summary>
        /// Set by OprAfterLogin to BidObjs.MemberTypeVip or BidObjs.MemberTypeNormal by comparing
        /// the expiry with the login time.
        /// </summary>
        public string UserMemberType
        {
            get { return _userMemberType; }
            set
            {
                if (string.Equals(_userMemberType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userMemberType = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UserGrade);
            }
        }

        string _userExtensionButtonContent;
        /// <summary>
        /// Its value decides whether SelectItem opens the portal for the extension tab instead of
        /// switching to it.
        /// </summary>
        public string UserExtensionButtonContent
        {
            get { return _userExtensionButtonContent; }
            set
            {
                if (string.Equals(_userExtensionButtonContent, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userExtensionButtonContent = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UserExtensionButtonContent);
            }
        }

        string _localDeviceCode;
        public string LocalDeviceCode
        {
            get { return _localDeviceCode; }
            set
            {
                if (string.Equals(_localDeviceCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _localDeviceCode = value;
                OnPropertyChanged(BidObjs.PropertyKeys.DeviceCode);
            }
        }

        string _unBindMinDay;
        /// <summary>
        /// Kept as a string because it comes from the server. UnBindAccount parses it, using 7 days
        /// when it is empty. It also fills UnBindMinDayStr.
        /// </summary>
        public string UnBindMinDay
        {
            get { return _unBindMinDay; }
            set
            {
                if (string.Equals(_unBindMinDay, value, StringComparison.Ordinal))
                {
                    return;
                }
                _unBindMinDay = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UnBindMinDay);
            }
        }

        string _lastBindTime;
        public string LastBindTime
        {
            get { return _lastBindTime; }
            set
            {
                if (string.Equals(_lastBindTime, value, StringComparison.Ordinal))
                {
                    return;
                }
                _lastBindTime = value;
                OnPropertyChanged(BidObjs.PropertyKeys.LastBindTime);
            }
        }

        string _unBindMinDayStr;
        public string UnBindMinDayStr
        {
            get { return _unBindMinDayStr; }
            set
            {
                if (string.Equals(_unBindMinDayStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                _unBindMinDayStr = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UnBindMinDayStr);
            }
        }

        string _qyName;
        public string QyName
        {
            get { return _qyName; }
            set
            {
                if (string.Equals(_qyName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _qyName = value;
                OnPropertyChanged(BidObjs.PropertyKeys.QyName);
            }
        }


        /// <summary>
        /// Rows of the device table. OprAfterLogin refills it in place with ResetList, so the same
        /// collection instance stays bound. UnBindAccount looks up bind dates in it.
        /// </summary>
        private ThreadSafeObservableCollection<LoginDeviceInfo> _deviceList = new ThreadSafeObservableCollection<LoginDeviceInfo>();

        public ThreadSafeObservableCollection<LoginDeviceInfo> DeviceList
        {
            get { return _deviceList; }
            set
            {
                if (object.Equals(_deviceList, value))
                {
                    return;
                }
                _deviceList = value;
                OnPropertyChanged(BidObjs.PropertyKeys.DeviceList);
            }
        }

        /// <summary>
        /// Button entry point. It checks both fields, then warns when the account is not yet
        /// activated. Login goes ahead only if the user confirms the Yes/No prompt.
        /// </summary>
        public void LoginBtnClick()
        {
            if (string.IsNullOrEmpty(LoginUsername) || string.IsNullOrEmpty(LoginPassword))
            {
                MessageBoxService.Warning("请输入账号或者密码！");
                return;
            }
            if (AuthorityHlp.IsUserActivate(LoginUsername) == false)
            {
                if (!MessageBoxService.YesNo("当前账号未激活是否激活？" + Environment.NewLine +
                    "激活时，请确保输入的手机号可用并且已经绑定账户！"))
                {
                    return;
                }
            }
            Login();
        }

        /// <summary>
        /// Signs in with the typed credentials and the two remember options. Auto-login skips the
        /// empty-field check because the values come from the saved entry. Any failure, whether a
        /// false success flag or an exception, shows the same wrong-credentials warning and logs
        /// the reason.
        /// </summary>
        public void Login(bool isAutoLogin=false)
        {
            if (!isAutoLogin)
            {
                if (string.IsNullOrEmpty(LoginUsername) || string.IsNullOrEmpty(LoginPassword))
                {
                    MessageBoxService.Warning("请输入账号或者密码！");
                    return;
                }
            }
            try
            {
                HttpResult httpResult = AuthorityHlp.Login(LoginUsername, LoginPassword, IsChkPwdRemember,"",IsChkAutoLoginRemember);

                if (httpResult.success == true)
                {
                    if (httpResult.data != null)
                    {
                        // The data is cast straight to a dictionary, and the company name key is
                        // read without a check. A different shape throws here, and the catch below
                        // reports it as a login failure.
                        Dictionary<string, object> result = (Dictionary<string, object>)httpResult.data;
                        QyName = result[BidObjs.PropertyKeys.QyName2].ToSafeString();
                    }

                    // Runs only after a successful login, to load the account details, devices,
                    // membership and module permissions.
                    OprAfterLogin();
                }
                else
                {
                    MessageBoxService.Warning("用户名或密码错误！");
                    LogHelper.WriteLog("登录失败 reason=" + httpResult.message);
                }
            }
            catch (Exception e)
            {
                MessageBoxService.Warning("用户名或密码错误！");
                LogHelper.WriteLog("登录失败 reason=" + e.ToString());
            }

        }


        /// <summary>
        /// 登录后操作
        /// </summary>
        private void OprAfterLogin()
        {

            // Loads account details for the Constants.AuthorityCode_Tb module and copies them into
            // the bound properties. It then fetches the module grants and builds a new
            // BaseEnv.CurrentUser from them. The user-info tab is selected only when both calls
            // succeed. UnBindPhoneVerifyNext also calls this to refresh after another device is
            // removed.
            HttpResult userInfoResult = AuthorityHlp.GetUserInfo(Constants.AuthorityCode_Tb);

            if (userInfoResult.success == true && userInfoResult.data != null)
            {
                Dictionary<string, object> result = (Dictionary<string, object>)userInfoResult.data;
                UserName = (string)result[BidObjs.PropertyKeys.UserName2];
                BaseViewModel.CurrentLoginUserName = UserName;
                GetVM<MainViewModel>().LoginUserName = UserName;
                UserPhoneNum = (string)result[BidObjs.PropertyKeys.TelNumber];
                // Needs a phone string of at least seven characters, or Substring throws. Example:
                // 12345678901 becomes 123, then the mask, then 8901.
                DisPlayUserPhoneNum = (UserPhoneNum.Substring(0, 3) + BidObjs.DeviceCodeMask + UserPhoneNum.Substring(7));
                // The explicit int casts unbox and need the dictionary values to be boxed Int32
                // exactly. Any other numeric type throws InvalidCastException, which this method
                // does not catch.
                MaxBindNum = (int)result[BidObjs.PropertyKeys.MaxBindNum];
                BindNum = (int)result[BidObjs.PropertyKeys.BindNum];
                DisPlayBindNum = BindNum.ToString() + "/" + MaxBindNum.ToString();
                LoginTime = (string)result[BidObjs.PropertyKeys.LoginTime];
                ExpirationTime = (string)result[BidObjs.PropertyKeys.ExpirationTime];
                LocalDeviceCode = result[BidObjs.PropertyKeys.DeviceCode].ToSafeString();
                UnBindMinDay = result[BidObjs.PropertyKeys.UnBindMinDay].ToSafeString();
                UnBindMinDayStr = string.Format("7天内不允许解绑{0}次数超限的账户", UnBindMinDay);
                List<LoginDeviceInfo> lst = new List<LoginDeviceInfo>();
                int idx = 1;
                // BindingListInfo must be an array of dictionaries. Rows are numbered from 1 in
                // server order. The device whose code equals LocalDeviceCode is tagged as this
                // machine. For example, a second entry matching the local code gets Idx 2 and that
                // tag.
                foreach (Dictionary<string, object> item in result[BidObjs.PropertyKeys.BindingListInfo] as Array)
                {
                    string code = item[BidObjs.PropertyKeys.DeviceCode].ToSafeString();
                    lst.Add(new LoginDeviceInfo()
                    {
                        Idx = (idx++).ToString(),
                        Code = code,
                        DeviceTag = LocalDeviceCode == code ? "本机" : "",
                        BindDate = item[BidObjs.PropertyKeys.BindDate].ToSafeString(),
                    });
                }

                DeviceList.ResetList(lst);

                // Example: an expiry of 2030-01-01 with a login time earlier than that shows the
                // date plus BidObjs.VipTimeLimitedText and marks the user VIP with a renewal
                // button. An expiry at or before the login time gives a normal member with the
                // upgrade button.
                if (!string.IsNullOrEmpty(ExpirationTime))
                {
                    DateTime expirationTime = Helper.ToDateTime(ExpirationTime);
                    DisPlayExpirationTime = expirationTime.ToString("yyyy-MM-dd") + BidObjs.VipTimeLimitedText;
                    if (expirationTime > Helper.ToDateTime(LoginTime))
                    {
                        UserMemberType = BidObjs.MemberTypeVip;
                        UserExtensionButtonContent = "会员续期";
                    }
                    else
                    {
                        UserMemberType = BidObjs.MemberTypeNormal;
                        UserExtensionButtonContent = BidObjs.MemberUpgrad;
                    }
                }
                else
                {
                    // With no expiry at all, the promotion text is shown and the user is treated
                    // as a normal member.
                    DisPlayExpirationTime = BidObjs.PromotionList;
                    UserMemberType = BidObjs.MemberTypeNormal;
                    UserExtensionButtonContent = BidObjs.MemberUpgrad;
                }

                // The account properties above are already updated at this point. If this call
                // fails, BaseEnv.CurrentUser keeps its earlier value and only a warning appears.
                HttpResult accredit = AuthorityHlp.GetAccredit();
                if (accredit.success == true && accredit.data != null)
                {
                    List<Dictionary<string, object>> lst2 = (from item in (IEnumerable<object>)((Dictionary<string, object>)accredit.data)["Modules"]
                                                             select (Dictionary<string, object>)item).ToList();
                    // A new user object replaces any earlier one, so permissions from a previous
                    // login are not carried over. Each module dictionary is then added through
                    // AddPermission.
                    BaseEnv.CurrentUser = new LoginUserInfo();
                    BaseEnv.CurrentUser.UserName = this.LoginUsername;
                    BaseEnv.CurrentUser.QyName = this.QyName;
                    foreach (Dictionary<string, object> item in lst2)
                    {
                        string code = item[BidObjs.PropertyKeys.ModuleCode].ToSafeString();
                        BaseEnv.CurrentUser.AddPermission(item);
                    }
                    SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.UserInfo);
                }
                else
                {
                    MessageBoxService.Warning("获取当前登录用户下的模块失败!");
                    LogHelper.WriteLog("获取当前登录用户下的模块失败 reason=" + accredit.message);
                }
            }
            else
            {
                MessageBoxService.Warning("获取当前登录用户的基本信息失败！");
                LogHelper.WriteLog("获取当前登录用户下的模块失败 reason=" + userInfoResult.message);
            }

        }

        /// <summary>
        /// 显示记住的密码
        /// </summary>
        public void ShowRememberPassword()
        {
            try
            {
                // Reads the saved login entry. Its data is a comma-separated string: index 1 is
                // the user name, 2 the password, 4 the remember-password flag and 5 the auto-login
                // flag.
                HttpResult cookUser = AuthorityHlp.GetCookUserInfo();
                if (cookUser.success == true)
                {
                    // Entries with fewer than six fields throw IndexOutOfRangeException on the
                    // lookups below. The empty catch then swallows it, leaving the form as it was.
                    string[] data = ((object)cookUser.data).ToString().Split(',');
                    if (!string.IsNullOrEmpty(data[1]))
                    {
                        this.LoginUsername = data[1];
                        // Flags are compared with true.ToString(), which is "True". So only that
                        // exact spelling restores the password and auto-login, and "true" in lower
                        // case does not.
                        if (data[4] == true.ToString())
                        {
                            this.LoginPassword = data[2];
                            this.IsChkPwdRemember = true;
                            if (data[5] == true.ToString())
                            {
                                this.IsChkAutoLoginRemember = true;
                            }
                        }
                    }
                    else
                    {
                        this.LoginUsername = "";
                        this.LoginPassword = "";
                    }
                    // Auto-login calls Login(true), which signs in at once with the restored
                    // credentials.
                    if (IsChkAutoLoginRemember == true)
                    {
                        Login(true);
                    }
                    else
                    {
                        IsChkAutoLoginRemember = false;
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads the saved credentials, which may auto-login and move to the user-info tab. It
        /// then selects the login tab, so after a successful auto-login the login tab is the one
        /// left showing.
        /// </summary>
        public void ReturnHomeView()
        {
            ShowRememberPassword();
            SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.Login);
        }

        string _snCode;
        public string SnCode
        {
            get { return _snCode; }
            set
            {
                if (string.Equals(_snCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _snCode = value;
                OnPropertyChanged(BidObjs.PropertyKeys.SnCode);
            }
        }

        /// <summary>
        /// First step of activation: checks the code with the server. On success it clears the
        /// phone field so the user enters the number to bind, then moves to the activation form.
        /// SnCode stays set for UserActivation.
        /// </summary>
        public void CheckSnCode()
        {
            if (string.IsNullOrEmpty(SnCode))
            {
                MessageBoxService.Warning("请输入激活码！");
                return;
            }
            HttpResult httpResult = AuthorityHlp.VerifyActivationCode(this.SnCode);
            if (httpResult.success == true)
            {
                UserPhoneNum = "";
                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.UserActivation);
            }
            else
            {
                MessageBoxService.Warning("当前激活码不合法或已使用！");
                LogHelper.WriteLog("验证SN码失败 reason=" + httpResult.message);
            }
        }

        string _userActivationName;
        public string UserActivationName
        {
            get { return _userActivationName; }
            set
            {
                if (string.Equals(_userActivationName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userActivationName = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UserActivationName);
            }
        }
        string _userActivationPwd;
        public string UserActivationPwd
        {
            get { return _userActivationPwd; }
            set
            {
                if (string.Equals(_userActivationPwd, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userActivationPwd = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UserActivationPwd);
            }
        }
        string _checkUserActivationPwd;
        public string CheckUserActivationPwd
        {
            get { return _checkUserActivationPwd; }
            set
            {
                if (string.Equals(_checkUserActivationPwd, value, StringComparison.Ordinal))
                {
                    return;
                }
                _checkUserActivationPwd = value;
                OnPropertyChanged(BidObjs.PropertyKeys.CheckUserActivationPwd);
            }
        }

        /// <summary>
        /// Final activation step. Checks run in order: a non-empty name and password; a name at
        /// most 20 units long by Helper.GetTextLength; only ASCII letters, digits, underscore or
        /// CJK characters from U+4E00 to U+9FA5 in the name; both passwords equal; and an SMS code
        /// entered. The first failure shows its warning and stops.
        /// </summary>
        public void UserActivation()
        {
            if (string.IsNullOrEmpty(UserActivationName) || string.IsNullOrEmpty(UserActivationPwd))
            {
                MessageBoxService.Warning("设置密码时用户名或密码不允许为空!");
                return;
            }
            if (Helper.GetTextLength(UserActivationName) > 20)
            {
                MessageBoxService.Warning("账户最大长度为20个字符(1个中文为2个字符)");
                return;
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(UserActivationName, "^[a-zA-Z0-9_\u4e00-\u9fa5]+$"))
            {
                MessageBoxService.Warning("用户名中包含了非法字符，允许的字符有大写字母A~Z，小写字母a~z，数字0~9，\"_\"下划线，中文");
                return;
            }
            if (UserActivationPwd != CheckUserActivationPwd)
            {
                MessageBoxService.Warning("两次输入的密码不相同!");
                return;
            }

            if (string.IsNullOrEmpty(PhoneVerifyCode))
            {
                MessageBoxService.Warning("请通过短信获取手机验证码!");
                return;
            }
            // Sends the activation code kept from CheckSnCode, together with the phone, the SMS
            // code and the chosen credentials.
            HttpResult httpResult = AuthorityHlp.UserActivation(this.SnCode, UserPhoneNum, this.PhoneVerifyCode, UserActivationName, UserActivationPwd);

            if (httpResult.success == true)
            {
                // On success the new credentials are copied into the login fields, so the user can
                // sign in without typing them again.
                UserName = UserActivationName;
                LoginUsername = UserActivationName;
                LoginPassword = UserActivationPwd;
                // DataJson must contain ExpirationTime. A missing key gives a null token, and its
                // ToString call throws, uncaught here.
                DateTime dt = Helper.ToDateTime(JObject.Parse(httpResult.DataJson)["ExpirationTime"].ToString());
                DisPlayExpirationTime = dt.ToString("yyyy-MM-dd") + BidObjs.VipTimeLimitedText;
                SnCode = "";
                PhoneVerifyCode = "";
                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ActivationResult);
            }
            else
            {
                MessageBoxService.Warning("指定的用户账户或者激活码已经被使用！");
                LogHelper.WriteLog("激活帐户失败 reason=" + httpResult.message);
            }
        }

        /// <summary>
        /// Server token for the current captcha image, written by RefrshVerifyCode. It is sent back
        /// with the typed image code and cleared after VerifyCodeNext succeeds.
        /// </summary>
        string _token;

        string _imageVerifyCode;
        public string ImageVerifyCode
        {
            get { return _imageVerifyCode; }
            set
            {
                if (string.Equals(_imageVerifyCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _imageVerifyCode = value;
                OnPropertyChanged(BidObjs.PropertyKeys.ImageVerifyCode);
            }
        }

        string _verifyType;
        /// <summary>
        /// Caption of the flow shown on the captcha panel, set by each flow starter.
        /// </summary>
        public string VerifyType
        {
            get { return _verifyType; }
            set
            {
                if (string.Equals(_verifyType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _verifyType = value;
                OnPropertyChanged(BidObjs.PropertyKeys.VerifyType);
            }
        }


        ImageSource _verifyCodeImage;
        public ImageSource VerifyCodeImage
        {
            get { return _verifyCodeImage; }
            set
            {
                if (object.Equals(_verifyCodeImage, value))
                {
                    return;
                }
                _verifyCodeImage = value;
                OnPropertyChanged(BidObjs.PropertyKeys.VerifyCodeImage);
            }
        }

        /// <summary>
        /// Requests a new captcha image. The server token returned with it goes into _token, and
        /// every image check needs it. Call this after setting the captcha tab so the new image
        /// appears on it.
        /// </summary>
        public void RefrshVerifyCode()
        {
            string token = null;
            ImageSource imgSource = AuthorityHlp.SendImageValidCode(out token);
            this._token = token;
            VerifyCodeImage = imgSource;
        }

        /// <summary>
        /// Checks the typed captcha against _token and UserName, which is the logged-in name. It is
        /// used for the flows of logged-in users. On success it clears the token and the input and
        /// opens NextSelectTabIndex. On failure the same image stays.
        /// </summary>
        public void VerifyCodeNext()
        {
            if (string.IsNullOrEmpty(ImageVerifyCode))
            {
                MessageBoxService.Warning("请输入图形验证码!");
                return;
            }
            HttpResult hr = AuthorityHlp.VerifyImageCode(_token, ImageVerifyCode, UserName);
            if (hr.success == true)
            {
                _token = "";
                SelectItem(NextSelectTabIndex);
                this.ImageVerifyCode = "";
            }
            else
            {
                MessageBoxService.Warning("验证失败！");
                LogHelper.WriteLog("图像验证码验证失败" + hr.message);
            }
        }

        /// <summary>
        /// Builds a new Regex from BidObjs.TelephoneRegex on every call. A null argument throws
        /// ArgumentNullException, so callers check for empty input first.
        /// </summary>
        public static Boolean ValidatePhoneNumber(string phoneNumber)
        {
            Regex regex = new Regex(BidObjs.TelephoneRegex);
            return regex.IsMatch(phoneNumber);
        }

        string _phoneVerifyCode;
        /// <summary>
        /// SMS code typed by the user. The phone-step handlers, UserActivation and
        /// UserExtensionNext all read it. Most of them clear it after a successful step.
        /// </summary>
        public string PhoneVerifyCode
        {
            get { return _phoneVerifyCode; }
            set
            {
                if (string.Equals(_phoneVerifyCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _phoneVerifyCode = value;
                OnPropertyChanged(BidObjs.PropertyKeys.PhoneVerifyCode);
            }
        }


        string _phoneVerifyCodeBtnText = "获取验证码";
        public string PhoneVerifyCodeBtnText
        {
            get { return _phoneVerifyCodeBtnText; }
            set
            {
                if (string.Equals(_phoneVerifyCodeBtnText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _phoneVerifyCodeBtnText = value;
                OnPropertyChanged(BidObjs.PropertyKeys.PhoneVerifyCodeBtnText);
            }
        }

        bool _phoneVerifyCodeBtnEnabled = true;
        public bool PhoneVerifyCodeBtnEnabled
        {
            get { return _phoneVerifyCodeBtnEnabled; }
            set
            {
                if (_phoneVerifyCodeBtnEnabled == value)
                {
                    return;
                }
                _phoneVerifyCodeBtnEnabled = value;
                OnPropertyChanged(BidObjs.PropertyKeys.PhoneVerifyCodeBtnEnabled);
            }
        }

        /// <summary>
        /// Seconds left in the SMS resend countdown. Each tick lowers it by one, and a new request
        /// resets it to 60.
        /// </summary>
        public int PhoneVerifyCodeNumber = 60;
        DispatcherTimer _phoneVerifyCodeTimer = new DispatcherTimer();
        /// <summary>
        /// Sends an SMS code to UserPhoneNum for Constants.AuthorityCode_Tb and starts the
        /// countdown. The returned result is not checked, so only an exception stops the countdown.
        /// That exception is shown as a warning and then thrown again, wrapped, to the caller.
        /// </summary>
        public void GetPhoneVerifyCode()
        {
            if (string.IsNullOrEmpty(UserPhoneNum))
            {
                MessageBoxService.Warning("请输入手机号!");
                return;
            }
            if (!ValidatePhoneNumber(UserPhoneNum))
            {
                MessageBoxService.Warning("手机号格式错误!");
                return;
            }
            try
            {
                AuthorityHlp.SendTelValidCode(UserPhoneNum, Constants.AuthorityCode_Tb);
            }
            catch (Exception e)
            {
                MessageBoxService.Warning("获取验证码失败！");
                throw new Exception("获取验证码失败 reason=", e);
            }
            PhoneVerifyCodeBtnEnabled = false;
            PhoneVerifyCodeNumber = 60;
            // Stopping before setting Interval and starting makes a repeat request restart the
            // one-second cycle from zero, not keep the old schedule.
            _phoneVerifyCodeTimer.Stop();
            _phoneVerifyCodeTimer.Interval = new TimeSpan(0, 0, 1);
            _phoneVerifyCodeTimer.Start();
        }
        /// <summary>
        /// Runs once a second while the countdown is active. From 60, the first tick shows 59.
        /// After the sixtieth tick the value reaches 0, the timer stops and the button returns to
        /// its idle text and enabled state.
        /// </summary>
        private void phoneVerifyCodeTimer_Tick(object sender, EventArgs e)
        {
            PhoneVerifyCodeNumber--;
            PhoneVerifyCodeBtnText = PhoneVerifyCodeNumber.ToString();
            if (PhoneVerifyCodeNumber == 0)
            {
                _phoneVerifyCodeTimer.Stop();
                PhoneVerifyCodeBtnText = "获取验证码";
                PhoneVerifyCodeBtnEnabled = true;
            }
        }

        /// <summary>
        /// 手机验证码-下一步
        /// </summary>
        public void PhoneVerifyCodeNext()
        {
            if (string.IsNullOrEmpty(PhoneVerifyCode))
            {
                MessageBoxService.Warning("请输入短信验证码!");
                return;
            }

            // Sends the checked SMS step to the flow that started it. If CurrentOperation was
            // never set, it is 0, falls to default, and nothing happens.
            switch (CurrentOperation)

            {
                case CurrentOpr.忘记密码:
                    ForgetPwdPhoneVerifyNext();
                    break;
                case CurrentOpr.解除绑定:
                    UnBindPhoneVerifyNext();
                    break;
                case CurrentOpr.修改密码:
                    ResetPwdPhoneVerifyNext();
                    break;
                case CurrentOpr.修改绑定手机:
                    ResetPhonePhoneVerifyNext();
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Reads verifyToken from the response data, decodes it from Base64 and encodes it again. A
        /// value that is not valid Base64 throws FormatException. A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public string GetVerifyToken(HttpResult httpResult)
        {
            return Convert.ToBase64String(Convert.FromBase64String(((Dictionary<string, object>)httpResult.data)["verifyToken"].ToString()));
        }
        #region 操作结果提示
        string _msgText;
        /// <summary>
        /// Headline on the result panel, shared by all flows. Each flow sets it after a success or
        /// a refusal.
        /// </summary>
        public string MsgText
        {
            get { return _msgText; }
            set
            {
                if (string.Equals(_msgText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _msgText = value;
                OnPropertyChanged(BidObjs.PropertyKeys.MsgText);
            }
        }

        bool _msgSucess;
        /// <summary>
        /// Marks the result panel as success or failure. It is false only for the blocked-unbind
        /// case.
        /// </summary>
        public bool MsgSucess
        {
            get { return _msgSucess; }
            set
            {
                if (_msgSucess == value)
                {
                    return;
                }
                _msgSucess = value;
                OnPropertyChanged(BidObjs.PropertyKeys.MsgSucess);
            }
        }

        bool _isMsgTextChildVisible;
        /// <summary>
        /// Shows or hides the secondary line. It is true for the blocked-unbind message and for the
        /// new masked phone after a phone change.
        /// </summary>
        public bool IsMsgTextChildVisible
        {
            get { return _isMsgTextChildVisible; }
            set
            {
                if (_isMsgTextChildVisible == value)
                {
                    return;
                }
                _isMsgTextChildVisible = value;
                OnPropertyChanged(BidObjs.PropertyKeys.IsMsgTextChildVisible);
            }
        }

        string _msgTextChild;
        public string MsgTextChild
        {
            get { return _msgTextChild; }
            set
            {
                if (string.Equals(_msgTextChild, value, StringComparison.Ordinal))
                {
                    return;
                }
                _msgTextChild = value;
                OnPropertyChanged(BidObjs.PropertyKeys.MsgTextChild);
            }
        }

        string _msgBtnText;
        /// <summary>
        /// MsgBtnClick compares it with BidObjs.OprResultBtnText2 to decide where the button leads,
        /// so flows must set one of the two known texts.
        /// </summary>
        public string MsgBtnText
        {
            get { return _msgBtnText; }
            set
            {
                if (string.Equals(_msgBtnText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _msgBtnText = value;
                OnPropertyChanged(BidObjs.PropertyKeys.MsgBtnText);
            }
        }

        /// <summary>
        /// Routes the result panel's button by flow. For the password and unbind flows,
        /// OprResultBtnText2, set when an unbind is blocked, returns to user info, and any other
        /// text goes to login because the success paths log out. A phone change always returns to
        /// user info.
        /// </summary>
        public void MsgBtnClick()
        {
            switch (CurrentOperation)
            {
                case CurrentOpr.忘记密码:
                case CurrentOpr.解除绑定:
                case CurrentOpr.修改密码:
                    if (MsgBtnText == BidObjs.OprResultBtnText2)
                    {
                        SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.UserInfo);
                    }
                    else
                    {
                        SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.Login);
                    }
                    break;
                case CurrentOpr.修改绑定手机:
                    SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.UserInfo);
                    break;
                default:
                    break;
            }
        }

        bool _unBindFaild;
        public bool UnBindFaild
        {
            get { return _unBindFaild; }
            set
            {
                if (_unBindFaild == value)
                {
                    return;
                }
                _unBindFaild = value;
                OnPropertyChanged(BidObjs.PropertyKeys.UnBindFaild);
            }
        }


        #endregion
        #region 解除绑定设备操作

        /// <summary>
        /// SelectItem gives the unbind tab the same title, so setting Title first has no visible
        /// effect.
        /// </summary>
        public void ShowUnBind()
        {
            Title = "帐号管理";
            SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.UnBind);
        }

        /// <summary>
        /// Starts unbinding a device. Unbinding is allowed only when at least minDay days have
        /// passed since that device was bound. The base date is the login date, or today if the
        /// login date is earlier. Allowed requests go on to the captcha and then the phone-code
        /// step. Refused ones go straight to the result panel with a return-to-info button.
        /// </summary>
        public void UnBindAccount(string deviceCode)
        {
            CurrentOperation = CurrentOpr.解除绑定;
            this._unBindDeviceCode = deviceCode;
            // The bind date is taken from the first DeviceList row with the given code.
            LastBindTime = DeviceList.Where(x => x.Code == _unBindDeviceCode).Select(x => x.BindDate).FirstOrDefault();
            DateTime loginTime = Helper.ToDateTime(LoginTime).Date;
            // Clamps a past login date up to today, so a session that started days ago still
            // measures from the current date.
            if (loginTime.Date < DateTime.Now.Date)
            {
                loginTime = DateTime.Now.Date;
            }
            DateTime lastBindTime = Helper.ToDateTime(LastBindTime).Date;
            // Example: today is the 10th, the device was bound on the 5th and minDay is 7. The
            // interval is 5 days, so the request is refused. Bound on the 3rd gives exactly 7
            // days, which is allowed because the test is greater-or-equal.
            TimeSpan interval = loginTime - lastBindTime;
            int minDay = 7;
            if (!string.IsNullOrEmpty(UnBindMinDay))
            {
                minDay = UnBindMinDay.ToInt();
            }
            if (interval.TotalDays >= minDay)
            {
                ImageVerifyCode = "";
                VerifyType = "解除绑定！";
                Title = "帐号管理";
                // The captcha tab has no title case in SelectItem, so the Title set just above
                // stays. The image is fetched after the tab switch, and NextSelectTabIndex sends a
                // passed captcha to the phone-code tab.
                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ImageVerifyCode);
                this.RefrshVerifyCode();
                this.NextSelectTabIndex = (int)BidObjs.CurrentUserCenterPanelIndex.PhoneVerifyCode;
            }
            else
            {
                // The refusal path sets the result panel state and selects it directly, without
                // any server call.
                MsgText = BidObjs.OprUnbindBlockedText;
                IsMsgTextChildVisible = true;
                MsgSucess = false;
                UnBindFaild = true;
                MsgBtnText = BidObjs.OprResultBtnText2;
                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.OprResultMsg);
            }

        }

        /// <summary>
        /// Checks the SMS code, then asks the server to unbind _unBindDeviceCode using the same
        /// phone and code. When the removed device is this machine, it logs out, empties the Cache
        /// folder under the application base directory, clears every shared login holder and shows
        /// the result panel. For another device it reloads account data and shows user info.
        /// </summary>
        private void UnBindPhoneVerifyNext()
        {
            HttpResult hr = AuthorityHlp.VerifyTelCode(UserPhoneNum, PhoneVerifyCode, UserName);
            if (hr.success == true)
            {
                HttpResult unbindResult = AuthorityHlp.UnbindingDevice(UserPhoneNum, PhoneVerifyCode, _unBindDeviceCode);
                if (unbindResult.success == true)
                {
                    if (_unBindDeviceCode == LocalDeviceCode)
                    {
                        AuthorityHlp.Logout();
                        FileHelper.ClearDir(AppDomain.CurrentDomain.BaseDirectory + "Cache");
                        MainViewModel mainViewModel = GetVM<MainViewModel>();
                        BaseViewModel.CurrentLoginUserName = "";
                        mainViewModel.LoginUserName = "";
                        BaseEnv.CurrentUser = null;
                        SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.OprResultMsg);
                    }
                    else
                    {
                        // OprAfterLogin rebuilds the device list without the removed device.
                        // SelectItem then forces the user-info tab even when the refresh failed.
                        OprAfterLogin();
                        SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.UserInfo);
                    }
                    // These result-panel values are set after the tab switch. They are seen on
                    // screen only in the local-device case, because the other branch shows user
                    // info.
                    _phoneVerifyCodeTimer.Stop();
                    PhoneVerifyCodeBtnText = "获取验证码";
                    PhoneVerifyCodeBtnEnabled = true;
                    MsgText = "解除绑定成功！";
                    IsMsgTextChildVisible = false;
                    MsgSucess = true;
                    UnBindFaild = false;
                    MsgBtnText = BidObjs.OprResultBtnText;
                }
                else
                {
                    MessageBoxService.Warning("解除绑定失败！");
                    LogHelper.WriteLog("解除绑定失败 reason=" + unbindResult.message);
                }
            }
            else
            {
                MessageBoxService.Warning("验证失败！");
                LogHelper.WriteLog("短信验证码验证失败" + hr.message);
            }
            // Cleared on every outcome, so a retry needs a newly typed code.
            PhoneVerifyCode = "";
        }

        /// <summary>
        /// Device code chosen in UnBindAccount and used later by UnBindPhoneVerifyNext. It must
        /// survive across the captcha and SMS steps.
        /// </summary>
        string _unBindDeviceCode = "";

        /// <summary>
        /// Token from the last successful SMS check. ChangePassword and ChangePhoneNum need it.
        /// ResetPwdNext and ResetPhonePhoneVerifyNext set it.
        /// </summary>
        public string VerifyToken;

        #endregion

        #region 忘记密码
        string _forgetPwdUserName;
        public string ForgetPwdUserName
        {
            get { return _forgetPwdUserName; }
            set
            {
                if (string.Equals(_forgetPwdUserName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _forgetPwdUserName = value;
                OnPropertyChanged(BidObjs.PropertyKeys.ForgetUsername);
            }
        }
        Visibility _forgetPwdVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts collapsed. ResetPwdNext makes it visible when the password reset comes from the
        /// forgotten-password flow.
        /// </summary>
        public Visibility ForgetPwdVisibility
        {
            get { return _forgetPwdVisibility; }
            set
            {
                if (_forgetPwdVisibility == value)
                {
                    return;
                }
                _forgetPwdVisibility = value;
                OnPropertyChanged(BidObjs.PropertyKeys.ForgetPwdVisibility);
            }
        }

        /// <summary>
        /// Starts the forgotten-password flow, which needs no login. It clears the name, captcha
        /// and new-password fields, shows the forgotten-password tab and loads a captcha. A passed
        /// check then leads to the forgotten-password phone-code tab.
        /// </summary>
        public void ForgetPwd()
        {
            CurrentOperation = CurrentOpr.忘记密码;
            ForgetPwdUserName = "";
            ImageVerifyCode = "";
            VerifyType = "忘记密码";
            Title = "忘记密码";
            NewPwd = "";
            ComfirmNewPwd = "";
            SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ForgetPwd);
            this.RefrshVerifyCode();
            this.NextSelectTabIndex = (int)BidObjs.CurrentUserCenterPanelIndex.ForgetPwdPhoneVerifyCode;
        }

        /// <summary>
        /// The user is not logged in, so the typed name goes with the captcha. The server answer
        /// supplies the account's phone number, which fills UserPhoneNum and its masked form for
        /// the SMS step.
        /// </summary>
        public void ForgetPwdNext()
        {
            if (string.IsNullOrEmpty(this.ForgetPwdUserName))
            {
                MessageBoxService.Warning("请输入用户名!");
                return;
            }
            if (string.IsNullOrEmpty(ImageVerifyCode))
            {
                MessageBoxService.Warning("请输入图形验证码!");
                return;
            }
            HttpResult hr = AuthorityHlp.VerifyImageCode(_token, this.ImageVerifyCode, this.ForgetPwdUserName);
            if (hr.success == true)
            {
                Dictionary<string, object> result = (Dictionary<string, object>)hr.data;
                UserPhoneNum = (string)result[BidObjs.PropertyKeys.TelNumber];
                // Same seven-character minimum as in OprAfterLogin, or Substring throws.
                DisPlayUserPhoneNum = (UserPhoneNum.Substring(0, 3) + BidObjs.DeviceCodeMask + UserPhoneNum.Substring(7));
                ImageVerifyCode = "";
                SelectItem(NextSelectTabIndex);
            }
            else
            {
                MessageBoxService.Warning("验证失败！");
                LogHelper.WriteLog("图像验证码验证失败" + hr.message);
                // After a failed check a new image is loaded, so the user does not retry against
                // the old one.
                RefrshVerifyCode();
            }
        }

        /// <summary>
        /// Checks the SMS code against the name typed for the forgotten password. On success it
        /// copies that name into UserName, because ResetPwdLast sends UserName to ChangePassword.
        /// It then moves to the new-password form with the verify token.
        /// </summary>
        public void ForgetPwdPhoneVerifyNext()
        {
            HttpResult hr = AuthorityHlp.VerifyTelCode(UserPhoneNum, PhoneVerifyCode, this.ForgetPwdUserName);
            if (hr.success == true)
            {
                string verifyToken = GetVerifyToken(hr);
                _phoneVerifyCodeTimer.Stop();
                PhoneVerifyCodeBtnText = "获取验证码";
                PhoneVerifyCodeBtnEnabled = true;
                UserName = ForgetPwdUserName;
                ResetPwdNext(verifyToken, true);
            }
            else
            {
                MessageBoxService.Warning("验证失败！");
                LogHelper.WriteLog("短信验证码验证失败" + hr.message);
            }
        }
        #endregion

        #region 重置密码
        string _newPwd;
        public string NewPwd
        {
            get { return _newPwd; }
            set
            {
                if (string.Equals(_newPwd, value, StringComparison.Ordinal))
                {
                    return;
                }
                _newPwd = value;
                OnPropertyChanged(BidObjs.PropertyKeys.NewPwd);
            }
        }
        string _comfirmNewPwd;
        public string ComfirmNewPwd
        {
            get { return _comfirmNewPwd; }
            set
            {
                if (string.Equals(_comfirmNewPwd, value, StringComparison.Ordinal))
                {
                    return;
                }
                _comfirmNewPwd = value;
                OnPropertyChanged(BidObjs.PropertyKeys.ComfirmNewPwd);
            }
        }

        /// <summary>
        /// Starts changing the password of the logged-in user. It clears the captcha and password
        /// fields, shows the captcha tab with this flow's title and loads an image. A passed check
        /// leads to the shared phone-code tab.
        /// </summary>
        public void ResetPwd()
        {
            CurrentOperation = CurrentOpr.修改密码;
            ImageVerifyCode = "";
            VerifyType = "修改密码";
            Title = "修改密码";
            NewPwd = "";
            ComfirmNewPwd = "";
            SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ImageVerifyCode);
            this.RefrshVerifyCode();
            this.NextSelectTabIndex = (int)BidObjs.CurrentUserCenterPanelIndex.PhoneVerifyCode;
        }

        /// <summary>
        /// Checks the SMS code for the logged-in UserName. On success it takes the verify token,
        /// resets the countdown and code, and opens the new-password form outside the
        /// forgotten-password mode.
        /// </summary>
        private void ResetPwdPhoneVerifyNext()
        {
            HttpResult httpResult = AuthorityHlp.VerifyTelCode(UserPhoneNum, PhoneVerifyCode, UserName);
            if (httpResult.success == true)
            {
                string verifyToken = GetVerifyToken(httpResult);
                _phoneVerifyCodeTimer.Stop();
                PhoneVerifyCodeBtnText = "获取验证码";
                PhoneVerifyCodeBtnEnabled = true;
                PhoneVerifyCode = "";
                ResetPwdNext(verifyToken, false);
            }
            else
            {
                MessageBoxService.Warning("验证失败！");
                LogHelper.WriteLog("短信验证码验证失败" + httpResult.message);
            }
        }

        /// <summary>
        /// Shared by both password flows. It opens the new-password tab and stores the token that
        /// ResetPwdLast sends. Only the forgotten-password path changes ForgetPwdVisibility.
        /// </summary>
        public void ResetPwdNext(string verifyToken, bool isforgetPwd)
        {
            SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ResetPwd);
            if (isforgetPwd)
            {
                ForgetPwdVisibility = Visibility.Visible;
            }
            VerifyToken = verifyToken;
        }
        /// <summary>
        /// Requires both password fields filled and equal. It then sends UserName, the new password
        /// and VerifyToken. On success the session is ended on the server and in every shared
        /// holder, so MsgBtnClick's default branch leads back to the login tab.
        /// </summary>
        public void ResetPwdLast()
        {
            if (string.IsNullOrEmpty(NewPwd))
            {
                MessageBoxService.Warning("请输入新密码!");
                return;
            }
            if (string.IsNullOrEmpty(ComfirmNewPwd))
            {
                MessageBoxService.Warning("请输入确认新密码!");
                return;
            }
            if (NewPwd != ComfirmNewPwd)
            {
                MessageBoxService.Warning("新密码与确认新密码不一致！");
            }
            else
            {
                HttpResult hr = AuthorityHlp.ChangePassword(this.UserName, NewPwd, VerifyToken);
                if (hr.success == true)
                {
                    SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.OprResultMsg);
                    MsgText = BidObjs.ResetPwdResultText;
                    LoginPassword = "";
                    //退出登录
                    AuthorityHlp.Logout();

                    GetVM<MainViewModel>().LoginUserName = "";
                    BaseViewModel.CurrentLoginUserName = "";
                    BaseEnv.CurrentUser = null;
                    _phoneVerifyCodeTimer.Stop();
                    PhoneVerifyCodeBtnText = "获取验证码";
                    PhoneVerifyCodeBtnEnabled = true;
                    IsMsgTextChildVisible = false;
                    PhoneVerifyCode = "";

                    MsgSucess = true;
                    UnBindFaild = false;
                    MsgBtnText = BidObjs.OprResultBtnText;
                }
                else
                {
                    MessageBoxService.Warning("修改用户密码失败！");
                    LogHelper.WriteLog("修改用户密码失败 reason=" + hr.message);
                }
                return;
            }
        }
        #endregion

        #region 更换绑定手机
        string _newPhone;
        public string NewPhone
        {
            get { return _newPhone; }
            set
            {
                if (string.Equals(_newPhone, value, StringComparison.Ordinal))
                {
                    return;
                }
                _newPhone = value;
                OnPropertyChanged(BidObjs.PropertyKeys.NewPhone);
            }
        }
        string _newPhoneVerifyCode;
        public string NewPhoneVerifyCode
        {
            get { return _newPhoneVerifyCode; }
            set
            {
                if (string.Equals(_newPhoneVerifyCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _newPhoneVerifyCode = value;
                OnPropertyChanged(BidObjs.PropertyKeys.NewPhoneVerifyCode);
            }
        }

        /// <summary>
        /// Starts the bound phone change. It clears the captcha and new-phone fields, shows the
        /// captcha tab with this flow's title and loads an image. A passed check leads to the
        /// shared phone-code tab, which first confirms the current phone.
        /// </summary>
        public void ResetPhone()
        {
            CurrentOperation = CurrentOpr.修改绑定手机;
            ImageVerifyCode = "";
            VerifyType = "修改绑定手机";
            Title = "修改绑定手机";
            NewPhone = "";
            ComfirmNewPwd = "";
            SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ImageVerifyCode);
            this.RefrshVerifyCode();
            this.NextSelectTabIndex = (int)BidObjs.CurrentUserCenterPanelIndex.PhoneVerifyCode;
        }

        /// <summary>
        /// Confirms ownership of the current phone. It keeps the verify token for ChangePhoneNum,
        /// resets the countdown and code, and opens the new-phone form.
        /// </summary>
        private void ResetPhonePhoneVerifyNext()
        {
            HttpResult httpResult = AuthorityHlp.VerifyTelCode(UserPhoneNum, PhoneVerifyCode, UserName);
            if (httpResult.success == true)
            {
                string verifyToken = GetVerifyToken(httpResult);
                _phoneVerifyCodeTimer.Stop();
                PhoneVerifyCodeBtnText = "获取验证码";
                PhoneVerifyCodeBtnEnabled = true;
                PhoneVerifyCode = "";
                VerifyToken = verifyToken;
                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ResetPhone);
                PhoneVerifyCodeBtnEnabled = true;
            }
            else
            {
                MessageBoxService.Warning("验证失败！");
                LogHelper.WriteLog("短信验证码验证失败" + httpResult.message);
            }
        }

        /// <summary>
        /// Sends a code to the new number. It rejects empty input, a number equal to the current
        /// one and a number failing ValidatePhoneNumber. It uses the same countdown timer and
        /// button state as GetPhoneVerifyCode. Unlike that method, it starts the countdown only
        /// when the send result reports success.
        /// </summary>
        public void GetNewPhoneVerifyCode()
        {
            if (string.IsNullOrEmpty(NewPhone))
            {
                MessageBoxService.Warning("请输入手机号!");
                return;
            }
            if (NewPhone == UserPhoneNum)
            {
                MessageBoxService.Warning("新手机号不能与旧手机号一致!");
                return;
            }
            if (!ValidatePhoneNumber(NewPhone))
            {
                MessageBoxService.Warning("手机号格式错误!");
                return;
            }
            try
            {
                HttpResult httpResult = AuthorityHlp.SendTelValidCode(NewPhone, Constants.AuthorityCode_Tb);
                if (httpResult.success)
                {
                    PhoneVerifyCodeBtnEnabled = false;
                    PhoneVerifyCodeNumber = 60;
                    _phoneVerifyCodeTimer.Stop();
                    _phoneVerifyCodeTimer.Interval = new TimeSpan(0, 0, 1);
                    _phoneVerifyCodeTimer.Start();
                }
                else
                {
                    MessageBoxService.Warning("获取验证码失败！");
                    LogHelper.WriteLog("获取验证码失败 reason=" + httpResult.message);
                }
            }
            catch (Exception e)
            {
                MessageBoxService.Warning("获取验证码失败！");
                LogHelper.WriteLog("获取验证码失败 reason=" + e.ToString());
                throw new Exception("获取验证码失败");
            }
            PhoneVerifyCodeBtnEnabled = true;
        }

        /// <summary>
        /// Needs the code sent to the new phone. It submits the new number, that code and the
        /// VerifyToken from the old-phone check.
        /// </summary>
        public void ResetPhoneLast()
        {
            if (string.IsNullOrEmpty(NewPhoneVerifyCode))
            {
                MessageBoxService.Warning("请通过短信获取手机验证码!");
                return;
            }
            HttpResult hr = AuthorityHlp.ChangePhoneNum(NewPhone, NewPhoneVerifyCode, VerifyToken);
            if (hr.success == true)
            {
                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.OprResultMsg);
                MsgText = BidObjs.ResetBindMobileResultText;
                // The masked new number appears both in the result line and in the account
                // display. NewPhone must have at least seven characters.
                MsgTextChild = NewPhone.Substring(0, 3) + BidObjs.DeviceCodeMask + NewPhone.Substring(7);
                DisPlayUserPhoneNum = MsgTextChild;
                _phoneVerifyCodeTimer.Stop();
                PhoneVerifyCodeBtnText = "获取验证码";
                PhoneVerifyCodeBtnEnabled = true;
                PhoneVerifyCode = "";
                IsMsgTextChildVisible = true;
                MsgSucess = true;
                UnBindFaild = false;
                // UserPhoneNum is replaced only after the server accepts, so later SMS checks go
                // to the new number.
                UserPhoneNum = NewPhone;
                MsgBtnText = BidObjs.OprResultBtnText;
            }
            else
            {
                MessageBoxService.Warning("绑定手机修改失败！");
                LogHelper.WriteLog("绑定手机修改失败 reason=" + hr.message);
            }
        }
        #endregion
        #region 更换账户
        /// <summary>
        /// After a confirmed Yes, ends the session on the server and in all shared holders and
        /// returns to the login tab. Choosing No changes nothing.
        /// </summary>
        public void ReLogin()
        {
            if (MessageBoxService.YesNo("确定要退出当前账户吗？继续操作？"))
            {
                AuthorityHlp.Logout();

                GetVM<MainViewModel>().LoginUserName = "";
                BaseViewModel.CurrentLoginUserName = "";
                BaseEnv.CurrentUser = null;


                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.Login);

            }
        }

        #endregion

        #region 会员续期

        string _extensionSnCode;
        public string ExtensionSnCode
        {
            get { return _extensionSnCode; }
            set
            {
                if (string.Equals(_extensionSnCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _extensionSnCode = value;
                OnPropertyChanged(BidObjs.PropertyKeys.ExtensionSnCode);
            }
        }
        /// <summary>
        /// Checks a renewal code. On success it opens the renewal tab and moves the code into
        /// SnCode, which UserExtensionNext sends, then clears the input.
        /// </summary>
        public void ExtensionCheckSnCode()
        {
            if (string.IsNullOrEmpty(ExtensionSnCode))
            {
                MessageBoxService.Warning("请输入激活码！");
                return;
            }
            HttpResult hr = AuthorityHlp.VerifyActivationCode(this.ExtensionSnCode);
            if (hr.success == true)
            {
                SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.VIPExtensionResult);
                SnCode = ExtensionSnCode;
                ExtensionSnCode = "";
            }
            else
            {
                MessageBoxService.Warning("当前激活码不合法或已使用！");
                LogHelper.WriteLog("续期,验证SN码失败 reason=" + hr.message);
            }
        }

        /// <summary>
        /// Checks the SMS code, applies the renewal with SnCode, then reloads the module grants. A
        /// failure at any of the three steps shows a warning and stops.
        /// </summary>
        public void UserExtensionNext()
        {
            HttpResult hr2 = AuthorityHlp.VerifyTelCode(UserPhoneNum, PhoneVerifyCode, UserName);
            if (hr2.success == true)
            {
                HttpResult hr = AuthorityHlp.UserExtension(SnCode, UserPhoneNum, PhoneVerifyCode);
                if (hr.success == true)
                {
                    HttpResult accredit = AuthorityHlp.GetAccredit();
                    if (accredit.success == true)
                    {
                        // BaseEnv.CurrentUser is replaced by a new object holding the typed login
                        // name.
                        List<Dictionary<string, object>> lst2 = (from item in (IEnumerable<object>)((Dictionary<string, object>)accredit.data)["Modules"]
                                                                 select (Dictionary<string, object>)item).ToList();
                        BaseEnv.CurrentUser = new LoginUserInfo();
                        BaseEnv.CurrentUser.UserName = this.LoginUsername;
                        DateTime? expirationTime = null;
                        // Keeps the latest parseable ExpirationTime among modules whose code
                        // equals Constants.AuthorityCode_Tb. Only the date part is compared, so a
                        // later time on the same day does not win. Example: expiries 2030-01-01
                        // and 2031-01-01 display the 2031 string. Unparseable values are skipped.
                        foreach (Dictionary<string, object> item in lst2)
                        {
                            if (item["ModuleCode"].ToSafeString() == Constants.AuthorityCode_Tb)
                            {
                                string dtStr = item["ExpirationTime"].ToSafeString();
                                DateTime dt;
                                if (DateTime.TryParse(dtStr, out dt))
                                {
                                    if (expirationTime == null)
                                    {
                                        DisPlayExpirationTime = dtStr;
                                        expirationTime = dt;
                                    }
                                    else
                                    {
                                        if (dt.Date > expirationTime.Value.Date)
                                        {
                                            DisPlayExpirationTime = dtStr;
                                            expirationTime = dt;
                                        }
                                    }
                                }
                            }
                        }
                        // The renewal code, SMS code and countdown are reset before the
                        // activation-success panel is shown.
                        SnCode = "";
                        PhoneVerifyCode = "";
                        _phoneVerifyCodeTimer.Stop();
                        PhoneVerifyCodeBtnText = "获取验证码";
                        PhoneVerifyCodeBtnEnabled = true;
                        SelectItem((int)BidObjs.CurrentUserCenterPanelIndex.ActivationResult);
                    }
                    else
                    {
                        MessageBoxService.Warning("续期失败！");
                        LogHelper.WriteLog("更新模块权限失败 reason=" + accredit.message);
                    }

                }
                else
                {
                    MessageBoxService.Warning("当前激活码不合法或已使用！");
                    LogHelper.WriteLog("续期,更新验证SN码失败 reason=" + hr.message);
                }
            }
            else
            {
                MessageBoxService.Warning("验证失败！");
                LogHelper.WriteLog("短信验证码验证失败" + hr2.message);
            }
        }
        #endregion


        /// <summary>
        /// Opens the registration web page with the shell's default handler. The account itself is
        /// not created here.
        /// </summary>
        public void Register()
        {
            Helper.ShellExecute(0, "open", "http://portal.example/asp-mx/login-scyh.html", null, null, 1);
        }
    }
}
