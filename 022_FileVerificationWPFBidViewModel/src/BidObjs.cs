namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Names and texts of the user centre (PermissionViewModel): its panels, the property names it
    /// raises (also the keys it reads from the licence service's answers), and its fixed texts.
    /// </summary>
    public static class BidObjs
    {
        /// <summary>Panels of the user centre, in tab order.</summary>
        public enum CurrentUserCenterPanelIndex
        {
            /// <summary>
            /// Each panel number is set explicitly and must stay equal to its tab position. A new
            /// panel takes the next free number instead of shifting the others.
            /// </summary>
            Login = 0,
            Register = 1,
            UserInfo = 2,
            ForgetPwd = 3,
            ForgetPwdPhoneVerifyCode = 4,
            ResetPwd = 5,
            ResetPhone = 6,
            PhoneVerifyCode = 7,
            ImageVerifyCode = 8,
            SnCode = 9,
            UnBind = 10,
            UserActivation = 11,
            ActivationResult = 12,
            UserExtension = 13,
            VIPExtensionResult = 14,
            OprResultMsg = 15
        }

        /// <summary>Property names; QyName2/UserName2 are the answer keys of those two values.</summary>
        public static class PropertyKeys
        {
            /// <summary>
            /// Every value equals its member name, so the constant and nameof give the same string.
            /// A rename has to change the member and its value together.
            /// </summary>
            public const string BindDate = "BindDate";
            public const string BindNum = "BindNum";
            public const string BindingListInfo = "BindingListInfo";
            public const string CheckUserActivationPwd = "CheckUserActivationPwd";
            public const string ComfirmNewPwd = "ComfirmNewPwd";
            public const string DeviceCode = "DeviceCode";
            public const string DeviceList = "DeviceList";
            public const string DisPlayBindNum = "DisPlayBindNum";
            public const string DisPlayExpirationTime = "DisPlayExpirationTime";
            public const string DisPlayTelNumber = "DisPlayTelNumber";
            public const string ExpirationTime = "ExpirationTime";
            public const string ExtensionSnCode = "ExtensionSnCode";
            public const string ForgetPwdVisibility = "ForgetPwdVisibility";
            public const string ForgetUsername = "ForgetUsername";
            public const string ImageVerifyCode = "ImageVerifyCode";
            public const string IsChkAutoLoginRemember = "IsChkAutoLoginRemember";
            public const string IsChkPwdRemember = "IsChkPwdRemember";
            public const string IsMsgTextChildVisible = "IsMsgTextChildVisible";
            public const string LastBindTime = "LastBindTime";
            public const string LoginTime = "LoginTime";
            public const string MaxBindNum = "MaxBindNum";
            public const string ModuleCode = "ModuleCode";
            public const string MsgBtnText = "MsgBtnText";
            public const string MsgSucess = "MsgSucess";
            public const string MsgText = "MsgText";
            public const string MsgTextChild = "MsgTextChild";
            public const string NewPhone = "NewPhone";
            public const string NewPhoneVerifyCode = "NewPhoneVerifyCode";
            public const string NewPwd = "NewPwd";
            public const string NextSelectTabIndex = "NextSelectTabIndex";
            public const string Password = "Password";
            public const string PhoneVerifyCode = "PhoneVerifyCode";
            public const string PhoneVerifyCodeBtnEnabled = "PhoneVerifyCodeBtnEnabled";
            public const string PhoneVerifyCodeBtnText = "PhoneVerifyCodeBtnText";
            public const string QyName = "QyName";
            /// <summary>
            /// Differs from QyName only in the case of its first letter. It is the key in the
            /// licence service's answer, so it follows that answer's spelling, not the property
            /// name.
            /// </summary>
            public const string QyName2 = "qyName";
            public const string SelectTabIndex = "SelectTabIndex";
            public const string SnCode = "SnCode";
            public const string TelNumber = "TelNumber";
            public const string Title = "Title";
            public const string UnBindFaild = "UnBindFaild";
            public const string UnBindMinDay = "UnBindMinDay";
            public const string UnBindMinDayStr = "UnBindMinDayStr";
            public const string UserActivationName = "UserActivationName";
            public const string UserActivationPwd = "UserActivationPwd";
            public const string UserExtensionButtonContent = "UserExtensionButtonContent";
            public const string UserGrade = "UserGrade";
            public const string UserName = "UserName";
            /// <summary>
            /// Same pairing as QyName2: this lowercase form is the answer key, and UserName is the
            /// property name.
            /// </summary>
            public const string UserName2 = "userName";
            public const string VerifyCodeImage = "VerifyCodeImage";
            public const string VerifyType = "VerifyType";
        }

        /// <summary>Mobile number check (11 digits starting with 1).</summary>
        public const string TelephoneRegex = @"^1[3-9]\d{9}$";
        /// <summary>Stands for the hidden middle digits of a phone number.</summary>
        public const string DeviceCodeMask = "****";
        public const string MemberTypeVip = "VIP会员";
        public const string MemberTypeNormal = "普通会员";
        public const string MemberUpgrad = "升级会员";
        public const string PromotionList = "未开通";
        /// <summary>
        /// Starts with a space so it can be appended straight after an expiration time without
        /// running into it.
        /// </summary>
        public const string VipTimeLimitedText = " 到期";
        public const string OprResultBtnText = "重新登录";
        public const string OprResultBtnText2 = "返回";
        public const string OprUnbindBlockedText = "设备绑定未满规定天数，暂不能解除绑定！";
        public const string ResetPwdResultText = "密码修改成功，请重新登录！";
        public const string ResetBindMobileResultText = "绑定手机修改成功！";
    }
}
