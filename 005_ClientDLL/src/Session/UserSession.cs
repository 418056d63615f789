/*
 * Holds one user's session values: token, user name, phone number, soft code, an extra string
 * dictionary and an account record. Each field has a plain getter and setter with no validation,
 * so every value stays null until its setter is called.
 */
using Metadata;
using System;
using System.Collections.Generic;

namespace Session
{
    internal class UserSession
    {
        private String token;
        private String userName;
        private String phoneNum;
        private String softCode;
        /// <summary>
        /// The setter stores the dictionary reference itself and the getter returns that same
        /// reference, so changes a caller makes to it are visible through this session.
        /// </summary>
        private Dictionary<String, String> extraData;
        private FileRecord account;

        public String GetToken()
        {
            return token;
        }

        public void SetToken(String value)
        {
            token = value;
        }

        public String GetUserName()
        {
            return userName;
        }

        public void SetUserName(String value)
        {
            userName = value;
        }

        public String GetPhoneNum()
        {
            return phoneNum;
        }

        public void SetPhoneNum(String value)
        {
            phoneNum = value;
        }

        public String GetSoftCode()
        {
            return softCode;
        }

        public void SetSoftCode(String value)
        {
            softCode = value;
        }

        public Dictionary<String, String> GetExtraData()
        {
            return extraData;
        }

        public void SetExtraData(Dictionary<String, String> value)
        {
            extraData = value;
        }

        public FileRecord GetAccount()
        {
            return account;
        }

        public void SetAccount(FileRecord value)
        {
            account = value;
        }
    }
}
