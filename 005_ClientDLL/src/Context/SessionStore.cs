using AppPaths;

namespace Context
{
    /// <summary>
    /// The one login session of the process: who is logged in, with which software code, and
    /// whether the dongle scheme is in use. The web login (WebApiClient, ServerApi), the dongle
    /// login (DogServiceClient) and the session check (SessionValidator) write it; the service
    /// clients and ActivationStore read it. Values nothing has set are null.
    /// </summary>
    internal class SessionStore
    {
        private static readonly SessionStore instance = new SessionStore();
        private static bool haveLogin;

        private bool newScheme;
        private bool autoLogin;
        private string userName;
        private string userCode;
        private string password;
        private string role;
        private string hderUrl;
        private string token;
        private string sessionKey;
        private string softCode;
        private string productCode;
        private string phoneNum;
        private string userId;
        private string clientId;
        private string registerCode;
        private string trialCode;
        private string channel;

        public static SessionStore GetInstance()
        {
            return instance;
        }

        public static SessionStore Instance()
        {
            return instance;
        }

        /// <summary>The login session that WebApiClient fills; it is the same store.</summary>
        public static SessionStore GetLoginSession()
        {
            return instance;
        }

        /// <summary>Marks that the server has confirmed the login.</summary>
        public static void SetHaveLogin()
        {
            haveLogin = true;
        }

        /// <summary>Sets whether the dongle scheme is used (true when a dongle is present).</summary>
        public void IsNewScheme(bool haveDog)
        {
            newScheme = haveDog;
        }

        public bool IsNewScheme()
        {
            return newScheme;
        }

        public void SetAutoLogin(bool value)
        {
            autoLogin = value;
        }

        public void SetUserName(string value)
        {
            userName = value;
        }

        public string GetUserName()
        {
            return userName;
        }

        public string GetUsername()
        {
            return userName;
        }

        /// <summary>The account a checked session belongs to: the user name.</summary>
        public void SetAccount(string value)
        {
            userName = value;
        }

        public void SetUserCode(string value)
        {
            userCode = value;
        }

        public string GetUserCode()
        {
            return userCode;
        }

        public string GetCode()
        {
            return userCode;
        }

        public void SetPWD(string value)
        {
            password = value;
        }

        public string GetPWD()
        {
            return password;
        }

        public string GetPassword()
        {
            return password;
        }

        public void SetRole(string value)
        {
            role = value;
        }

        public void SetHderURL(string value)
        {
            hderUrl = value;
        }

        public string GetHderURL()
        {
            return hderUrl;
        }

        public void SetUserToken(string value)
        {
            token = value;
        }

        public string GetToken()
        {
            return token;
        }

        public void SetSessionKey(string value)
        {
            sessionKey = value;
        }

        public void SetSoftCode(string value)
        {
            softCode = value;
        }

        public void InitSoftCode(string value)
        {
            softCode = value;
        }

        public string GetSoftCode()
        {
            return softCode;
        }

        public string GetServiceIP()
        {
            return FilePaths.ServerUrl;
        }

        public string GetProductCode()
        {
            return productCode;
        }

        public string GetPhoneNum()
        {
            return phoneNum;
        }

        public string GetUserId()
        {
            return userId;
        }

        public string GetClientId()
        {
            return clientId;
        }

        public bool IsRegistered()
        {
            return !string.IsNullOrEmpty(registerCode);
        }

        public string GetRegisterCode()
        {
            return registerCode;
        }

        public string GetTrialCode()
        {
            return trialCode;
        }

        public string GetChannel()
        {
            return channel;
        }

        /// <summary>The registry key, under the client's root key, that holds the activation copies.</summary>
        public string GetRegistryKeyName()
        {
            return softCode;
        }
    }
}
