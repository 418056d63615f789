/*
 * Holds the signed-in user's permissions and a bound device record. LoginUserInfo keeps a
 * dictionary that maps each permission code to that permission's own key/value entry; the code is
 * read from the entry when it is added. Lookups, such as Exist and the two fixed-code checks, test
 * for a code in that dictionary. LoginDeviceInfo is a small bindable record that raises
 * PropertyChanged whenever one of its string properties changes by ordinal comparison.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using static XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW;
namespace FileVerification.Common
{
    /// <summary>
    /// 登录用户信息
    /// </summary>
    public class LoginUserInfo
    {
        /// <summary>
        /// 用户账号
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用户单位名
        /// </summary>
        public string QyName { get; set; }
        /// <summary>
        /// 权限列表
        /// </summary>
        Dictionary<string, Dictionary<string, object>> _Authorities;
        /// <summary>
        /// Both names start as empty strings rather than null, and the permission map starts empty,
        /// so lookups can run before any permission is added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoginUserInfo()
        {
            UserName = "";
            QyName = "";
            _Authorities = new Dictionary<string, Dictionary<string, object>>();
        }
        /// <summary>
        /// 判断某个权限是否存在
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Exist(string permission)
        {
            // ContainsKey throws ArgumentNullException when the given code is null.
            return _Authorities.ContainsKey(permission);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            _Authorities.Clear();
        }
        /// <summary>
        /// The live dictionary is returned, not a copy, so changes made through it affect Exist and
        /// the other checks directly.
        /// </summary>
        public Dictionary<string, Dictionary<string, object>> Permissions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Authorities; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPermission(Dictionary<string, object> s)
        {
            // The entry must contain the key given by qeyiZpYrCY(202), otherwise the indexer
            // throws KeyNotFoundException. Its value is turned into the permission code.
            string code = s[qeyiZpYrCY(202)].ToSafeString();
            // When a code is already present, the first entry is kept and later ones with the same
            // code are silently ignored.
            if (!Exist(code))
            {
                _Authorities.Add(code, s);
            }
        }
        /// <summary>
        /// 判断是否拥有招比管理（招比通用）的权限
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasZbGtZbdlPermission()
        {
            // This only checks that the fixed code from Entities.Constants is present; the entry's
            // stored values are not looked at.
            return _Authorities.ContainsKey(Entities.Constants.AuthorityCode_ZbGtZbdl);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasZbGtInternalPermission()
        {
            return _Authorities.ContainsKey(Entities.Constants.AuthorityCode_ZbGtInternal);
        }
    }
    /// <summary>
    /// 登录设备信息
    /// </summary>
    public class LoginDeviceInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性改变事件
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        private string _idx;
        public string Idx { [MethodImpl(MethodImplOptions.NoInlining)] get => _idx; [MethodImpl(MethodImplOptions.NoInlining)] set { if (string.Equals(_idx, value, StringComparison.Ordinal)) return; _idx = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Idx))); } }

        private string _code;
        public string Code { [MethodImpl(MethodImplOptions.NoInlining)] get => _code; [MethodImpl(MethodImplOptions.NoInlining)] set { if (string.Equals(_code, value, StringComparison.Ordinal)) return; _code = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Code))); } }


        private string _bindDate;
        public string BindDate { [MethodImpl(MethodImplOptions.NoInlining)] get => _bindDate; [MethodImpl(MethodImplOptions.NoInlining)] set { if (string.Equals(_bindDate, value, StringComparison.Ordinal)) return; _bindDate = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(BindDate))); } }

        private string _deviceTag;
        public string DeviceTag { [MethodImpl(MethodImplOptions.NoInlining)] get => _deviceTag; [MethodImpl(MethodImplOptions.NoInlining)] set { if (string.Equals(_deviceTag, value, StringComparison.Ordinal)) return; _deviceTag = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeviceTag))); } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoginDeviceInfo()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null reference.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            propertyChanged?.Invoke(this, eventArgs);
        }
    }
}
