using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Reflection;
using System.Management;

namespace SystemReport
{
    class MachineInfoCollection
    {
        private readonly bool _includeMachineInfo;
        private readonly JavaScriptSerializer _jsSerializer;
        private readonly Dictionary<string, object> _params;

        public MachineInfoCollection()
        {
            _includeMachineInfo = true;
            _jsSerializer = new JavaScriptSerializer();
            _params = new Dictionary<string, object>();
            Initialize();
        }

        public MachineInfoCollection(bool includeMachineInfo)
        {
            _includeMachineInfo = true;
            _jsSerializer = new JavaScriptSerializer();
            _params = new Dictionary<string, object>();

            _includeMachineInfo = includeMachineInfo;
            Initialize();
        }

        /// <summary>
        /// 填充一些值和类型
        /// </summary>
        private void Initialize()
        {
            _params.Clear();
            _params.Add(Strings.StringTable.BUFrVKMXkW(1164), Licensing.ActivationStore.GetTimestamp());
            _params.Add(Strings.StringTable.BUFrVKMXkW(1176), HardwareIds.HardwareIdProvider.GetMachineCode());
            _params.Add(Strings.StringTable.BUFrVKMXkW(1188), Assembly.GetExecutingAssembly().GetName().Version.ToString());
            _params.Add(Strings.StringTable.BUFrVKMXkW(1212), Licensing.ActivationStore.GetAssemblyDescription());
            if (_includeMachineInfo)
            {
                _params.Add(Strings.StringTable.BUFrVKMXkW(1238), Context.SessionStore.GetInstance().GetProductCode() ?? "");
                if (Licensing.ActivationStore.ProductCode.Equals(Context.SessionStore.GetInstance().GetProductCode()))
                {
                    _params.Add(Strings.StringTable.BUFrVKMXkW(996), Context.SessionStore.GetInstance().GetUserName());
                    _params.Add(Strings.StringTable.BUFrVKMXkW(1030), Context.SessionStore.GetInstance().GetPhoneNum());
                    _params.Add(Strings.StringTable.BUFrVKMXkW(1054), Context.SessionStore.GetInstance().GetToken());
                    _params.Add(Strings.StringTable.BUFrVKMXkW(1064), Context.SessionStore.GetInstance().GetSoftCode());
                    _params.Add(Strings.StringTable.BUFrVKMXkW(1084), Context.SessionStore.GetInstance().GetUserId());
                }
                else
                {
                    _params.Add(Strings.StringTable.BUFrVKMXkW(1098), Context.SessionStore.GetInstance().GetClientId());
                    if (Context.SessionStore.GetInstance().IsRegistered())
                    {
                        _params.Add(Strings.StringTable.BUFrVKMXkW(1118), Context.SessionStore.GetInstance().GetRegisterCode());
                    }
                    else
                    {
                        _params.Add(Strings.StringTable.BUFrVKMXkW(1134), Context.SessionStore.GetInstance().GetTrialCode());
                    }
                }
                _params.Add(Strings.StringTable.BUFrVKMXkW(1154), Context.SessionStore.GetInstance().GetChannel());
            }
        }

        public void SetPrimaryValue(object obj)
        {
            if (_params.ContainsKey(Strings.StringTable.BUFrVKMXkW(496)))
            {
                _params[Strings.StringTable.BUFrVKMXkW(496)] = obj;
            }
            else
            {
                _params.Add(Strings.StringTable.BUFrVKMXkW(496), obj);
            }
        }

        /// <summary>
        /// 新增一些客户端的机器信息，主要是硬件特征
        /// </summary>
        public void AddSystemIds()
        {
            _params.Add(Strings.StringTable.BUFrVKMXkW(6744), HardwareIds.HardwareIdProvider.GetBoardSerial());
            _params.Add(Strings.StringTable.BUFrVKMXkW(6758), HardwareIds.HardwareIdProvider.GetProcessorId());
            _params.Add(Strings.StringTable.BUFrVKMXkW(6784), HardwareIds.HardwareIdProvider.GetSmbiosUuid());
            _params.Add(Strings.StringTable.BUFrVKMXkW(6802), HardwareIds.HardwareIdProvider.GetOperatingSystemVersion());
            _params.Add(Strings.StringTable.BUFrVKMXkW(6830), HardwareIds.HardwareIdProvider.GetMachineName());
        }

        public void AddAdapterInfo(Session.UserSession cd)
        {
            if (_params.ContainsKey(Strings.StringTable.BUFrVKMXkW(3392)))
            {
                _params[Strings.StringTable.BUFrVKMXkW(3392)] = cd.GetToken();
            }
            else
            {
                _params.Add(Strings.StringTable.BUFrVKMXkW(3392), cd.GetToken());
            }
            if (_params.ContainsKey(Strings.StringTable.BUFrVKMXkW(1410)))
            {
                _params[Strings.StringTable.BUFrVKMXkW(1410)] = cd.GetUserName();
            }
            else
            {
                _params.Add(Strings.StringTable.BUFrVKMXkW(1410), cd.GetUserName());
            }
        }

        public void SetEntry(string key, object val)
        {
            if (_params.ContainsKey(key))
            {
                _params[key] = val;
            }
            else
            {
                _params.Add(key, val);
            }
        }
        public void RemoveEntry(string key)
        {
            if (_params.ContainsKey(key))
            {
                _params.Remove(key);
            }
        }

        public object this[string key]
        {
            get
            {
                return _params[key];
            }
            set
            {
                _params[key] = value;
            }
        }


        public string BuildPayload()
        {
            return _jsSerializer.Serialize(_params);
        }

        public string SerializeObject(object o)
        {
            return _jsSerializer.Serialize(o);
        }


        public Dictionary<string, object> DeserializeEntries(string data, bool decrypt = true)
        {
            if (decrypt)
            {
                data = Crypto.DesHelper.DecryptHex(data);
            }
            return _jsSerializer.Deserialize<Dictionary<string, object>>(data);
        }
    }
}
