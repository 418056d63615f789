/*
 * Loads the settings dialog's options from an INI file in the application's base directory, lets
 * the view edit them through properties that raise change notifications, and writes them back on
 * save. The constructor reads each key, falls back to defaults for empty or unmatched values, and
 * copies three flags into BaseEnv. Save encodes the flags as "1"/"2", validates the minutes text,
 * notifies the main view model, updates BaseEnv and closes the dialog. The two getters read the
 * file directly, so they reflect saved values rather than unsaved edits.
 */
using System;
using Caliburn.Micro;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 设置参数
    /// </summary>
    public class SetParameterViewModel : BaseViewModel
    {
        #region 类成员

        /// <summary>
        /// Full path of the INI file, set once in the constructor; the constructor, Save and both
        /// getters all use this same file.
        /// </summary>
        private readonly string _iniFileFullName;
        private bool _isQuickEditFormPopup;
        private bool _isGenPDFFooter;
        private bool _isKeepFieldColor;
        private string _sectionAutoSaveNoticeValue;
        private bool _isCanAutoSaveNotice;

        /// <summary>
        /// Stored in the INI file as "1" when true and "2" when false.
        /// </summary>
        public bool IsQuickEditFormPopup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Equal values return early, so PropertyChanged is raised only when the value
                // really changes.
                if (_isQuickEditFormPopup == value)
                {
                    return;
                }
                _isQuickEditFormPopup = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsQuickEditFormPopup)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isQuickEditFormPopup; }
        }

        public bool IsGenPDFFooter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isGenPDFFooter == value)
                {
                    return;
                }
                _isGenPDFFooter = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsGenPDFFooter)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isGenPDFFooter; }
        }

        public bool IsKeepFieldColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isKeepFieldColor == value)
                {
                    return;
                }
                _isKeepFieldColor = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsKeepFieldColor)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isKeepFieldColor; }
        }

        /// <summary>
        /// Kept as text so the bound field can hold any input; Save checks whether it parses as an
        /// int before writing it.
        /// </summary>
        public string SectionAutoSaveNoticeValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ordinal comparison, so "20" and " 20" count as different values and raise a
                // notification.
                if (string.Equals(_sectionAutoSaveNoticeValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sectionAutoSaveNoticeValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SectionAutoSaveNoticeValue)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sectionAutoSaveNoticeValue; }
        }

        public bool IsCanAutoSaveNotice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isCanAutoSaveNotice == value)
                {
                    return;
                }
                _isCanAutoSaveNotice = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCanAutoSaveNotice)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isCanAutoSaveNotice; }
        }

        #endregion 类成员

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SetParameterViewModel(
            IWindowManager windowManager,
            IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // The base directory string is followed directly by the file name constant, with no
            // separator added here.
            _iniFileFullName = AppDomain.CurrentDomain.BaseDirectory + Constants.DefaultINIConfigFile;
            // Fields are assigned directly, so these starting values raise no notification; they
            // remain in place when the INI values below match no branch.
            _isQuickEditFormPopup = true;
            _isGenPDFFooter = true;
            var val1 = IniHelper.IniReadValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.NoticeMinuteValTime);
            // An empty or missing value falls back to the default constant; any other text is kept
            // as is, even if it is not a number.
            SectionAutoSaveNoticeValue = string.IsNullOrEmpty(val1) ? Constants.DefaultSysSectionNoticeTimer : val1;
            var val2 = IniHelper.IniReadValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.IsCanAutoSaveNotice);
            // The comparison ignores case, so "True" written by Save matches. Other non-empty
            // text, such as "False", leaves the flag at false because there is no else branch.
            if (string.IsNullOrEmpty(val2) || val2.ToLower() == "true") this.IsCanAutoSaveNotice = true;
            val1 = IniHelper.IniReadValue(_iniFileFullName, Constants.Settings, Constants.QuickEditFormShowModel);
            // Empty or "1" means popup; any other value, not just "2", turns it off.
            if (string.IsNullOrEmpty(val1) || val1 == "1")
            {
                this.IsQuickEditFormPopup = true;
            }
            else
            {
                this.IsQuickEditFormPopup = false;
            }
            BaseEnv.IsQuickEditFormPopup = this.IsQuickEditFormPopup;
            val1 = IniHelper.IniReadValue(_iniFileFullName, Constants.Settings, Constants.IsGenPDFFooterModel);
            // Only "2" turns the footer off; an unknown value keeps the true assigned above.
            if (string.IsNullOrEmpty(val1) || val1 == "1")
            {
                this.IsGenPDFFooter = true;
            }
            else if (val1 == "2")
            {
                this.IsGenPDFFooter = false;
            }
            BaseEnv.IsGenPDFFooter = this.IsGenPDFFooter;
            val1 = IniHelper.IniReadValue(_iniFileFullName, Constants.Settings, Constants.IsKeepFieldColor);
            // The default here is reversed: empty or "2" means false, and an unknown value also
            // leaves the field false.
            if (string.IsNullOrEmpty(val1) || val1 == "2")
            {
                this.IsKeepFieldColor = false;
            }
            else if (val1 == "1")
            {
                this.IsKeepFieldColor = true;
            }
            BaseEnv.IsKeepFieldColor = this.IsKeepFieldColor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
            string val1;
            // For example, "15" is written unchanged, while "abc" or "" writes the default
            // constant instead; the property itself keeps the invalid text.
            if (int.TryParse(this.SectionAutoSaveNoticeValue, out _))
            {
                val1 = this.SectionAutoSaveNoticeValue;
            }
            else
            {
                val1 = Constants.DefaultSysSectionNoticeTimer;
            }
            IniHelper.IniWriteValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.NoticeMinuteValTime, val1);
            // bool.ToString gives "True" or "False", which the case-insensitive checks in the
            // constructor and GetIsCanAutoSaveTime read back.
            IniHelper.IniWriteValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.IsCanAutoSaveNotice, this.IsCanAutoSaveNotice.ToString());
            IniHelper.IniWriteValue(_iniFileFullName, Constants.Settings, Constants.QuickEditFormShowModel, IsQuickEditFormPopup ? "1" : "2");
            IniHelper.IniWriteValue(_iniFileFullName, Constants.Settings, Constants.IsGenPDFFooterModel, IsGenPDFFooter ? "1" : "2");
            IniHelper.IniWriteValue(_iniFileFullName, Constants.Settings, Constants.IsKeepFieldColor, IsKeepFieldColor ? "1" : "2");
            // This runs only after every key has been written to the file.
            GetVM<MainViewModel>().SetSystemSave();
            MessageBoxService.Info("设置成功");
            // BaseEnv is updated only on save, so closing without saving keeps the flags set at
            // construction.
            BaseEnv.IsQuickEditFormPopup = this.IsQuickEditFormPopup;
            BaseEnv.IsGenPDFFooter = this.IsGenPDFFooter;
            BaseEnv.IsKeepFieldColor = this.IsKeepFieldColor;
            // Passes true as the dialog result, which distinguishes a save from Close.
            TryCloseAsync(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            // Closes with false and writes nothing, so edits stay out of both the INI file and
            // BaseEnv.
            TryCloseAsync(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetIsCanAutoSaveTime()
        {
            // Reads the file rather than the property; empty counts as enabled, as in the
            // constructor.
            var autoTime2 = IniHelper.IniReadValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.IsCanAutoSaveNotice);
            return string.IsNullOrEmpty(autoTime2) || autoTime2.ToLower() == "true";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAutoSaveTime()
        {
            var autoTime = IniHelper.IniReadValue(_iniFileFullName, Constants.SysSettingsSelection, Constants.NoticeMinuteValTime);
            // A missing value yields 20 rather than the default constant; non-empty text is
            // converted by Helper.ToInt.
            return !string.IsNullOrEmpty(autoTime) ? Helper.ToInt(autoTime) : 20;
        }
    }
}
